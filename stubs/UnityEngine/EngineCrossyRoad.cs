// Stand-in for the Unity engine's Mathf.Approximately and Input.GetMouseButtonDown as CrossyRoad
// uses them: not Unity. Computed as Unity computes them; mouse button b is the key Mouse<b>.
using System;

namespace UnityEngine
{
    public static partial class Mathf
    {
        public static bool Approximately(float a, float b)
        {
            return Math.Abs(b - a) < Math.Max(1E-06f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8f);
        }
    }

    public static partial class Input
    {
        public static bool GetMouseButtonDown(int button) { return down.Contains("Mouse" + button); }
    }
}
