// Stand-in for Unity's UI (Image.SetNativeSize, Outline): not Unity. Nothing is drawn: the
// outline only holds its colour.
namespace UnityEngine.UI
{
    public partial class Image
    {
        /// <summary>Sizes the image to its sprite; the placeholder sprites here have no size, so the
        /// size stays as it is.</summary>
        public void SetNativeSize() { }
    }

    public class Outline : UnityEngine.EventSystems.UIBehaviour
    {
        public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
    }
}
