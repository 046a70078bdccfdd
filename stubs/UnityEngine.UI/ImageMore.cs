// Stand-in for Unity's UI Image (fill amount): not Unity. It only holds what the scripts set.
namespace UnityEngine.UI
{
    public partial class Image
    {
        /// <summary>0 to 1, how much of a filled image shows.</summary>
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
        float fill = 1f;
    }
}
