// Stand-in for the Unity engine's 3D text and mesh rendering (TextMesh, MeshRenderer): not Unity.
// They only hold what the scripts set; nothing is drawn.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text = "";
    }

    public class MeshRenderer : Renderer { }
}
