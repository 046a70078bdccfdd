/*
 * Shows the end-of-run screen. Each time it is enabled, it shows the current character under
 * playerTrans, replays every child TweenMain, picks a rating sprite by comparing this run's steps
 * with the stored best, and appends both numbers to their texts one digit at a time with a size
 * ramp. FinishTween then reveals the buttons, focuses the second one and starts the jump loop.
 * SelectPlayer and RestartGame set GameManager's static start fields and reload the active scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace DownHill
{
    public class GameOverUIManager : MonoBehaviour
    {

        public GameObject[] gameOverButtons;
        public Text currentScoreTxt;
        public Text bestScoreTxt;
        public Image evaluationImg;

        public Sprite perfectEvaluation;
        public Sprite goodEvaluation;

        public PlayerJumping playerJumping;

        public Transform playerTrans;
        /// <summary>
        /// Cached once in Awake so that each OnEnable can rewind and replay the same tweens.
        /// </summary>
        TweenMain[] tweens;

        void Awake()
        {
            tweens = GetComponentsInChildren<TweenMain>();
        }

        void OnEnable()
        {
            playerTrans.GetChild(GameData.UserInfo.currentCharacter).gameObject.SetActive(true);
            foreach (var tween in tweens)
            {
                tween.ResetToBeginning();
                tween.Play();
            }

            //Evaluate player
            if (Singleton<GameCtrl>.Instance.stepCount > GameData.UserInfo.maxStep)
            {
                evaluationImg.sprite = perfectEvaluation;
            }
            else
            {
                evaluationImg.sprite = goodEvaluation;
            }
            evaluationImg.SetNativeSize();





            string currentStr = Singleton<GameCtrl>.Instance.stepCount.ToString();
            string bestStr = GameData.UserInfo.maxStep.ToString();

            // Current-score digits shrink by 5 from 60, so "123" renders at sizes 60, 55 and 50.
            // Best-score digits grow from 40 (40, 45, 50). The text is appended with +=, so
            // anything already in it stays.
            int size = 60;
            for (int i = 0; i < currentStr.Length; i++)
            {
                currentScoreTxt.text += string.Format("<size={0}>{1}</size>", size - 5 * i, currentStr.Substring(i, 1));
            }

            size = 40;
            for (int i = 0; i < bestStr.Length; i++)
            {
                bestScoreTxt.text += string.Format("<size={0}>{1}</size>", size + 5 * i, bestStr.Substring(i, 1));
            }
        }

        public void FinishTween()
        {
            foreach (var button in gameOverButtons)
            {
                button.SetActive(true);
            }
            // Needs at least two buttons, because the second one receives focus.
            Singleton<GameCtrl>.Instance.gameUIManager.eventSystem.SetSelectedGameObject(gameOverButtons[1]);
            playerJumping.enabled = true;
        }

        public void SelectPlayer()
        {
            GameManager.startScene = "Home";
            GameManager.startPage = "SelectPlayer";
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

        public void RestartGame()
        {
            GameManager.startScene = "Game";
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }
}
