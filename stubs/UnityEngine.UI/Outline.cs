// Stand-in for Unity's UI Outline effect (UnityEngine.UI.Outline): not Unity. It only holds the
// colour the scripts set; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Outline : UIBehaviour
    {
        public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
    }
}
