using UnityEngine;
using EventSystem = UnityEngine.EventSystems.EventSystem;

namespace DefendFarm {
	/// <summary>
	/// Menu UI manager.
	/// </summary>
	public class MenuUIManager : Singleton<MenuUIManager> {

		public EventSystem eventSystem;
        public PublicDefinitions.MapRecord mapRecord;

		// Use this for initialization
		void OnEnable () {

            // A fresh record is built on every enable.
            this.mapRecord = new PublicDefinitions.MapRecord("DefendFarm");
            
			// Hide all UI.
			this.SendMessage( "HideAllUIGroup" );

			// Show level or main menu.
			if( Singleton<GameManager>.Instance.backFromGame ) {
				
				// Show level and reset the back-from-game flag.
                this.SendMessage( "ShowUIGroup", "Level" );
				// Cleared so the next time this enables it shows the main menu instead of the
				// level.
				Singleton<GameManager>.Instance.backFromGame = false;
			}
			else {

				// Show main menu.
                this.SendMessage( "ShowUIGroup", "MainMenu" );
			}
			Singleton<AudioManager>.Instance.PlayMenuMusic();
		}
	}
}
