// Stand-in for Unity's ScrollRect (UnityEngine.UI): not Unity. It holds its content and the
// scroll position the scripts set; nothing scrolls by itself.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        /// <summary>1 at the top, 0 at the bottom.</summary>
        public float verticalNormalizedPosition = 1f;
    }
}
