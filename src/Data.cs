/*
 * Defines the camera zoom presets, Odin-serialized level and block-grid assets created from the
 * editor's Create menu, and the event payload passed between game and UI handlers.
 */
using System;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

public enum CameraScaling
{
    Min,
    Medium,
    Max

}

[CreateAssetMenu(menuName = "CreateData/Level")]
public partial class LevelDataBase : SerializedScriptableObject {

}
[CreateAssetMenu(menuName = "CreateData/BlockGrid")]
public class BlockGridDataBase : SerializedScriptableObject {

    /// <summary>
    /// Odin calls the member named DrawMap whenever a cell in this table is edited.
    /// </summary>
    [OnValueChanged("DrawMap"), TableMatrix]
    public int[,] Map = new int[5,7];

}

public partial class EvtArgs : EventArgs {
    public Game.Theme Theme { get; set; }
    public string Path { get; set; }
    public Action OnCancel { get; set; }
    public Action OnOK { get; set; }
    public System.Action OnFinished { get; set; }

}
