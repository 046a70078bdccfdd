/*
 * Sets the app up at launch. It starts analytics, can wipe saved preferences, loads the user data
 * and hides every UI group, then shows the start scene and the chosen menu page. The user data is
 * saved when the app pauses or quits.
 */
using UnityEngine;

namespace DownHill {
	/// <summary>
	/// Game manager.
	/// </summary>
	public class GameManager : Singleton<GameManager> {

		public static string startScene = "Home";
		public static string startPage = "MainMenu";

		public bool deleteAll;
		public MenuUIManager menuUIManager;

		private void Awake() {
			Umeng.Analytics.StartWithAppKeyAndChannelId( "YOUR_UMENG_APP_KEY", "Android" );
			if( this.deleteAll ) PlayerPrefs.DeleteAll();
			GameData.Init();

			// Hide all UI.
			this.SendMessage( "HideAllUIGroup" );
		}

		void Start() {

			// Show start scene.
            this.SendMessage( "ShowUIGroup", GameManager.startScene );
			// startPage is static, so a value set before this object starts decides which menu
			// page loads. Any value other than the two checked loads neither page.
			if( GameManager.startPage == "MainMenu" ) this.menuUIManager.LoadMainMenu();
			else if( GameManager.startPage == "SelectPlayer" ) this.menuUIManager.LoadSelectPlayer();
		}

		/// <summary>
		/// Load the level.
		/// </summary>
		/// <param name="key">Key.</param>
		public void LoadLevel( string key ) {
            this.SendMessage( "ShowUIGroup", key );
		}
		
		private void OnApplicationPause( bool isPause ) {
			if( isPause ) {
				GameData.SaveUserInfo();
				// PlayerPrefs.Save writes the preferences out right away, while the app may not
				// resume.
				PlayerPrefs.Save();
			}
		}

		public override void OnApplicationQuit() {
			base.OnApplicationQuit ();
			GameData.SaveUserInfo();
		}
	}
}
