// Stand-in for the Unity engine (UnityEngine.LayerMask): layer names of the project's tag manager.
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        // Built-in layers 0-5, then the project's own layers from 8.
        private static readonly string[] s_layerNames = new string[]
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "SURVIVOR_VIEWER"
        };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            return Array.IndexOf(s_layerNames, layerName);
        }
    }
}
