using UnityEngine;
using UnityEngine.SceneManagement;

namespace DefendFarm {
	/// <summary>
	/// Kept across scene loads: the level chosen on the level screen and whether the menu is
	/// entered back from a game. Each load of the menu scene brings a copy; the first one is kept
	/// and is the one Instance gives, so a later copy only passes its level buttons on to it.
	/// </summary>
	public class GameManager : Singleton<GameManager> {

		public const string cMenuScene = "Menu";
		public const string cGameScene = "Game";

		public bool backFromGame = false;
		public int currentLevel = 1;

		void Awake() {
			if (Instance == this) {
				DontDestroyOnLoad(gameObject);
			}
		}

		/// <summary>
		/// A level button: plays that level in the game scene.
		/// </summary>
		public void StartLevel(int level) {
			Instance.currentLevel = level;
			SceneManager.LoadScene(cGameScene);
		}

		/// <summary>
		/// Leaves a finished level for the level screen.
		/// </summary>
		public void BackToLevels() {
			backFromGame = true;
			SceneManager.LoadScene(cMenuScene);
		}
	}
}
