using UnityEngine;
using UnityEngine.EventSystems;

namespace DefendFarm {
	/// <summary>
	/// A spin button on its ring: a click turns the ring one slot, dir +1 counterclockwise or -1
	/// clockwise.
	/// </summary>
	public class SpinButton : MonoBehaviour, IPointerClickHandler {

		public int dir = 1;

		public void OnPointerClick(PointerEventData eventData) {
			GetComponentInParent<GameCircle>().SpinObjects(dir);
		}
	}
}
