/*
 * A partial ScriptableObject asset for one level, holding an icon, a name, start row and column, a
 * camera scaling setting and an integer grid. Odin draws the grid as an editable table.
 */
using Sirenix.OdinInspector;
using UnityEngine;


public partial class LevelDataBase : SerializedScriptableObject
{
    [PreviewField(55, ObjectFieldAlignment.Left), HideLabel, HorizontalGroup("Split", 55, LabelWidth = 70)]
    public Texture Icon;

    [VerticalGroup("Split/Meta")]
    public string Name;

    [VerticalGroup("Split/Meta")]
    public int StartRow;

    [VerticalGroup("Split/Meta")]
    public int StartCol;

    [VerticalGroup("Split/Meta")]
    public CameraScaling CameraScale;


    /// <summary>
    /// The first dimension is sized by Consts.Col and the second by Consts.Row, so Map is indexed
    /// as [col, row]; DrawElementMethod names the method that draws each cell.
    /// </summary>
    [Title("Level")]
    [TableMatrix(HorizontalTitle = "Row", VerticalTitle = "Col", DrawElementMethod = "DrawEnumElement", ResizableColumns = false, RowHeight = 30)]
    [HideLabel, HorizontalGroup("Level", 400, LabelWidth = 600)]
    public int[,] Map = new int[Consts.Col, Consts.Row];
}
