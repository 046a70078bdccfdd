// Stand-in for the Unity engine's RectTransform.pivot: not Unity. It only holds the value the
// scripts set; nothing is laid out.
namespace UnityEngine
{
    public partial class RectTransform
    {
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
    }
}
