// Stand-in for the Unity engine's Mathf.Approximately as CrossyRoad uses it: not Unity. Computed
// as Unity computes it.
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
}
