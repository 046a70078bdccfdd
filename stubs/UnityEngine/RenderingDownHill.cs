// Stand-in for the Unity engine (MeshRenderer, the legacy ParticleSystem.startColor and
// maxParticles): not Unity. They only hold what the scripts set and read; nothing is drawn.
namespace UnityEngine
{
    public class MeshRenderer : Renderer { }

    public partial class ParticleSystem
    {
        public Color startColor = Color.white;
        public int maxParticles = 1000;
    }
}
