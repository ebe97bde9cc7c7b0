/*
 * A ScriptableObject asset that describes one item by icon, ID, name and integer value, with the
 * icon preview laid out beside the other fields in the Odin inspector.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class ItemDataBase : SerializedScriptableObject
{
    [PreviewField(55, ObjectFieldAlignment.Left), HideLabel, HorizontalGroup("Split", 55, LabelWidth = 70)]
    public Texture Icon; //图标
    [VerticalGroup("Split/Info")]
    public int ID; //配置的ID
    [VerticalGroup("Split/Info")]
    public string Name; //配置的名称
    [VerticalGroup("Split/Info")]
    public int Value;
}
