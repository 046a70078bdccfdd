/*
 * Menu root: hides every UI group on Awake, starts menu music each time it is enabled, switches
 * groups through ShowUIGroup messages, and hands loading "Game" to GameManager.
 */
using UnityEngine;
using UnityEngine.EventSystems;


namespace DownHill
{
    public class MenuUIManager : MonoBehaviour
    {
        void Awake()
        {
            SendMessage("HideAllUIGroup");
        }

        void OnEnable()
        {
            Singleton<AudioManager>.Instance.PlayMenuMusic();
        }

        public void LoadMainMenu()
        {
			SendMessage("ShowUIGroup", "MainMenu");
        }

        public void LoadSelectPlayer()
        {
            SendMessage("ShowUIGroup", "SelectPlayer");
        }

        public void StartGame()
        {
            Singleton<GameManager>.Instance.LoadLevel("Game");
        }

    }

}
