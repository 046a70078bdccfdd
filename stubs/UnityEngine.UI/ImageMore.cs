// Stand-in for Unity's UI Image (fill amount, native size): not Unity. Only what the scripts set
// is held; sprites here are blank and have no pixel size.
namespace UnityEngine.UI
{
    public partial class Image
    {
        /// <summary>0 to 1, how much of a filled image shows.</summary>
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
        float fill = 1f;

        /// <summary>Unity sizes the rect to the sprite's pixels; a blank sprite has none, so the size stays.</summary>
        public void SetNativeSize() { }
    }
}
