/*
 * Holds a unit's type, health and scale; InitArgs sets health to 3.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class UnitArgs
{
    public UnitType UnitType;
    public int Health;
    public float Scale;

    public void InitArgs(UnitType ut)
    {
        Health = 3;
    }

}
