// Stand-in for Unity's UI (Outline): not Unity. Nothing is drawn: the outline only holds its
// colour.
namespace UnityEngine.UI
{
    public class Outline : UnityEngine.EventSystems.UIBehaviour
    {
        public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
    }
}
