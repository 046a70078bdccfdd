// Stand-in for the Unity engine's renderers (sorting order, MeshRenderer): not Unity. They only
// hold what the scripts set; nothing is drawn.
namespace UnityEngine
{
    public partial class Renderer
    {
        public int sortingOrder;
    }

    public class MeshRenderer : Renderer { }
}
