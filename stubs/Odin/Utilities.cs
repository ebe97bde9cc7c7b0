// Stand-in for Odin's Sirenix.Utilities and Sirenix.Serialization: the global-config base and attribute the game uses; no behaviour.
using System;
using UnityEngine;

namespace Sirenix.Utilities
{
    public class GlobalConfigAttribute : Attribute
    {
        public bool UseAsset;

        public GlobalConfigAttribute(string assetPath)
        {
        }
    }

    public class GlobalConfig<T> : ScriptableObject
    {
    }
}

// The game imports this namespace and calls nothing from it.
namespace Sirenix.Serialization
{
    public class OdinSerializeAttribute : Attribute
    {
    }
}
