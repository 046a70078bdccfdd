// Stand-in for the Unity engine's renderers and particles (sorting order, start colour): not
// Unity. They only hold what the scripts set.
namespace UnityEngine
{
    public partial class Renderer
    {
        public int sortingOrder;
    }

    public partial class ParticleSystem
    {
        public Color startColor = Color.white;
    }
}
