/*
 * Runs the in-game HUD. Awake picks a random background and switches to the "Game" UI group by
 * sending HideAllUIGroup and ShowUIGroup messages to components on the same GameObject. Update
 * pauses the game on Escape or Fire2 by showing the "Pause" group and setting timeScale to 0.
 * Resume and MainMenu set timeScale back to 1. The other methods forward scores, box rewards and
 * game over to their UI.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace DownHill
{
    public class GameUIManager : MonoBehaviour
    {
        public Sprite[] allBgs;
        public Image bgImg;
        public Text scoreTxt;
        public Text starTxt;
        public EventSystem eventSystem;
        public GameObject resumeButtonObj;
        public BoxUIManager boxUIManager;

        void Awake()
        {
            // Random.Range with ints excludes the maximum, so every index is valid; allBgs must
            // not be empty.
            bgImg.sprite = allBgs[Random.Range(0, allBgs.Length)];
            SendMessage("HideAllUIGroup");
            SendMessage("ShowUIGroup", "Game");
        }

        void Update()
        {
            //Pause
            if (Singleton<GameCtrl>.Instance.gameState.CheckIsInGame() && Time.timeScale == 1)
            {
                if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Fire2"))
                {
                    Singleton<AudioManager>.Instance.PlayOK();
                    SendMessage("ShowUIGroup", "Pause");
                    eventSystem.SetSelectedGameObject(resumeButtonObj);
                    Time.timeScale = 0;
                }

            }
        }

        public void UpdateScore(int score)
        {
            scoreTxt.text = score.ToString();
        }

        public void UpdateStar(int star)
        {
            starTxt.text = star.ToString();
        }

        public void OpenBox(string reward, System.Action onFinish)
        {
            boxUIManager.ShowBox(reward,onFinish);
        }

		public void GameOver()
        {
            SendMessage("ShowUIGroup", "GameOver");
        }

        public void MainMenu()
        {
            GameManager.startScene = "Home";
            GameManager.startPage = "MainMenu";
            GameData.SaveUserInfo();
			UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            // Time.timeScale is global and survives a scene load, so it is reset here or the
            // reloaded scene would stay frozen.
            Time.timeScale = 1;
        }

        public void Resume()
        {
           
			SendMessage("ShowUIGroup", "Game");
            eventSystem.SetSelectedGameObject(null);
            Time.timeScale = 1;
        }

    }

}
