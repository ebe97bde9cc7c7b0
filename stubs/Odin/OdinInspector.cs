// Stand-in for Odin Inspector (Sirenix.OdinInspector): the inspector attributes and base class the game uses; no behaviour.
using System;
using UnityEngine;

namespace Sirenix.OdinInspector
{
    public enum ObjectFieldAlignment { Left, Center, Right }

    /// <summary>
    /// A plain ScriptableObject here; Odin's class also serializes fields that Unity's serializer
    /// skips, such as dictionaries.
    /// </summary>
    public class SerializedScriptableObject : ScriptableObject
    {
    }

    public class PreviewFieldAttribute : Attribute
    {
        public PreviewFieldAttribute(float height, ObjectFieldAlignment alignment)
        {
        }
    }

    public class HideLabelAttribute : Attribute
    {
    }

    public class HorizontalGroupAttribute : Attribute
    {
        public float LabelWidth;

        public HorizontalGroupAttribute(string group, float width)
        {
        }
    }

    public class VerticalGroupAttribute : Attribute
    {
        public VerticalGroupAttribute(string groupId)
        {
        }
    }

    public class TitleAttribute : Attribute
    {
        public TitleAttribute(string title)
        {
        }
    }

    public class TableMatrixAttribute : Attribute
    {
        public string HorizontalTitle;
        public string VerticalTitle;
        public string DrawElementMethod;
        public bool ResizableColumns;
        public int RowHeight;
    }

    public class OnValueChangedAttribute : Attribute
    {
        public OnValueChangedAttribute(string methodName)
        {
        }
    }

    public class ListDrawerSettingsAttribute : Attribute
    {
        public bool Expanded;
    }

    public class ReadOnlyAttribute : Attribute
    {
    }
}
