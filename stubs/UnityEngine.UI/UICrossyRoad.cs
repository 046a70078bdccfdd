// Stand-in for Unity's Selectable.targetGraphic (UnityEngine.UI), as CrossyRoad uses it: not
// Unity. It holds the graphic the scene sets.
namespace UnityEngine.UI
{
    public partial class Selectable
    {
        public Graphic targetGraphic;
    }
}
