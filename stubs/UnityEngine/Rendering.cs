// Stand-in for the Unity engine's renderer parts (ParticleSystemRenderer, MeshRenderer, Light,
// Material.SetColor, the renderer shorthand, Color / float): not Unity. They hold what the scripts
// set; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystemRenderer : Renderer { }
    public class MeshRenderer : Renderer { }
    public class Light : Behaviour { }

    public partial class Material
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color value) { colors[name] = value; }
    }

    public partial struct Color
    {
        public static Color operator /(Color c, float d) { return new Color(c.r / d, c.g / d, c.b / d, c.a / d); }
    }

    public partial class Component
    {
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
    }
}
