// Stand-in for the Unity engine (the legacy ParticleSystem.maxParticles): not
// Unity. They only hold what the scripts set and read; nothing is drawn.
namespace UnityEngine
{
    public partial class ParticleSystem
    {
        public int maxParticles = 1000;
    }
}
