// Stand-in for the Unity engine's layers (LayerMask): not Unity. Unity's built-in layer names,
// plus the ones a scene builder adds as the project's settings would.
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        static readonly string[] names = new string[32];

        static LayerMask()
        {
            Engine.Resetting += Clear;
            Clear();
        }

        static void Clear()
        {
            Array.Clear(names, 0, names.Length);
            builtIn.CopyTo(names, 0);
        }

        /// <summary>Host side: names a user layer, as the project's tags and layers settings do.</summary>
        public static void SetLayerName(int layer, string name) { names[layer] = name; }

        public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName); }
    }
}
