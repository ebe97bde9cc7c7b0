using System;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

/// <summary>
/// Min is the default (0), the value LevelManager's camera field starts with.
/// </summary>
public enum CameraScaling
{
    Min,
    Medium,
    Max

}

[CreateAssetMenu(menuName = "CreateData/Level")]
public class LevelDataBase : SerializedScriptableObject {

    /// <summary>
    /// LevelManager reads this as Map[column, row], with 1 marking a block.
    /// </summary>
    [OnValueChanged("DrawMap"), TableMatrix]
    public int[,] Map = new int[9,6];

    /// <summary>
    /// InitLevel uses these to place the player and mark the start cell.
    /// </summary>
    public int StartRow = 1;
    public int StartCol = 0;

    public CameraScaling CameraScale;

}
[CreateAssetMenu(menuName = "CreateData/BlockGrid")]
public class BlockGridDataBase : SerializedScriptableObject {

    [OnValueChanged("DrawMap"), TableMatrix]
    public int[,] Map = new int[5,7];

}

/// <summary>
/// One argument bag is shared by all UI events. Each event fills only the fields it uses.
/// </summary>
public class EvtArgs : EventArgs {
    public int Level { get; set; }
    public Game.Theme Theme { get; set; }
    public int CurrentItems { get; set; }
    public int TotalItems { get; set; }
    public string Path { get; set; }
    public Action OnCancel { get; set; }
    public Action OnOK { get; set; }
    public System.Action OnFinished { get; set; }

}
