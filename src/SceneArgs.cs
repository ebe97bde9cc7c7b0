/*
 * Holds one scene index, which defaults to zero.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class SceneArgs
{
    public int SceneIndex = 0;
}
