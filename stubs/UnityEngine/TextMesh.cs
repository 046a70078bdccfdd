// Stand-in for the Unity engine's TextMesh (3D text): not Unity. It only holds the text the
// scripts set; nothing is drawn.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text = "";
    }
}
