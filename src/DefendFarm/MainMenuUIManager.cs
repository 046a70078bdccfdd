using UnityEngine;

namespace DefendFarm {
	/// <summary>
	/// Main menu UI manager.
	/// </summary>
	public class MainMenuUIManager : MonoBehaviour {

        public UnityEngine.UI.TweenScale logoTs;

		// Use this for initialization
		void OnEnable () {
            // Rewind first so the logo tween replays every time the menu is shown.
            this.logoTs.ResetToBeginning();
            this.logoTs.Play();
		}

		/// <summary>
		/// Starts the game.
		/// </summary>
		public void StartGame() {
			
			// Show level.
            Singleton<MenuUIManager>.Instance.SendMessage( "ShowUIGroup", "Level" );
		}
	}
}
