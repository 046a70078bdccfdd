// Stand-in for the Unity engine's Color arithmetic: not Unity. Dividing divides each channel.
namespace UnityEngine
{
    public partial struct Color
    {
        public static Color operator /(Color c, float d) { return new Color(c.r / d, c.g / d, c.b / d, c.a / d); }
    }
}
