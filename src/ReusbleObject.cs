/*
 * Base class that makes subclasses implement IReusable's OnSpawn and OnUnspawn.
 */
using UnityEngine;

public abstract class ReusbleObject : MonoBehaviour, IReusable
{
	public abstract void OnSpawn();
	public abstract void OnUnspawn();
}
