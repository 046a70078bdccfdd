/*
 * Runs the end-of-game balance screen. OnEnable shows the level and the distance run, then starts
 * a coroutine that holds the experience bar still until FinishStarAnim reports the "starR" star.
 * The coroutine then raises the displayed GameData.Experience toward the target
 * GameData.experience, and pauses at each level-up for an upgrade panel and a lucky draw. The
 * replay, level-select and main-menu buttons, and OnDisable, all set the displayed value to the
 * target first. The buttons then reload the active scene with GameManager's static start scene and
 * page set.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace CrossyRoad
{
    public class GameBalanceUIManager : MonoBehaviour
    {
        public Text       levelTxt;
        public Text       scoreTxt;
        public Image      experienceImg;
        public GameObject replayBtnObj;
        public GameObject luckyDrawObj;

        private int       level;
        private bool      canProgress;

        public void OnEnable()
        {
            GameCtrl.Instance.uiManager.eventSystem.SetSelectedGameObject(null);
            canProgress = false;
            // The level comes from the displayed experience, not the target, so the bar starts
            // where the last animation stopped.
            level = GameData.GetLevelByExperience(GameData.Experience);
            levelTxt.text = level.ToString();
            // Shows the player's local x, truncated, as the number of steps run.
            scoreTxt.text = string.Format("奔跑的距离：{0}步", (int)Player.Instance.transform.localPosition.x);
            // Started by name so that StopCoroutine("ExperienceProgress") in OnDisable can stop
            // it.
            StartCoroutine("ExperienceProgress");
        }

        IEnumerator ExperienceProgress()
        {
            int currentLevelExperience = GameData.GetUpgradeExperience(level);
            int nextLevelExperience = GameData.GetUpgradeExperience(level + 1);
            // The fill is progress within the current level. With thresholds 100 and 300 and
            // experience 200, the fill is 0.5.
            experienceImg.fillAmount = (float)(GameData.Experience - currentLevelExperience) / (nextLevelExperience - currentLevelExperience);
            while (true)
            {
                // Until the right star finishes, the loop only waits a frame each time.
                if (canProgress)
                {
                    if (GameData.Experience < GameData.experience)
                    {
                        // About 500 exp per second, never past the target; a frame shorter than
                        // 2 ms adds 0 but the loop still runs.
                        GameData.Experience = Mathf.Min(GameData.Experience + (int)(Time.deltaTime * 500), GameData.experience);
                        experienceImg.fillAmount = (float)(GameData.Experience - currentLevelExperience) / (nextLevelExperience - currentLevelExperience);
                        // On reaching the next threshold, the coroutine stops adding experience
                        // until both panels have closed.
                        if (GameData.Experience >= nextLevelExperience)
                        {
                            level++;
                            Umeng.GA.SetUserLevel(level);
                            levelTxt.text = level.ToString();
                            GameCtrl.Instance.uiManager.SendMessage("AddUIGroup", "Upgrade");
                            yield return new WaitForSeconds(3);
                            GameCtrl.Instance.uiManager.SendMessage("HideUIGroup", "Upgrade");
                            GameData.BoxCount += 1;
                            GameCtrl.Instance.uiManager.SendMessage("AddUIGroup", "LuckyDraw");
                            // Polls once per frame until the lucky draw object has been hidden
                            // elsewhere.
                            while (luckyDrawObj.activeSelf)
                            {
                                yield return 0;
                            }
                            GameCtrl.Instance.uiManager.SendMessage("HideUIGroup", "LuckyDraw");
                            // Moves the thresholds up one level so the bar restarts from the new
                            // level's base.
                            currentLevelExperience = GameData.GetUpgradeExperience(level);
                            nextLevelExperience = GameData.GetUpgradeExperience(level + 1);
                        }
                    }
                    else
                    {
                        // Sets the target once it is reached.
                        GameData.Experience = GameData.experience;
                        experienceImg.fillAmount = (float)(GameData.Experience - currentLevelExperience) / (nextLevelExperience - currentLevelExperience);
                        // When the bar finishes, focus moves to the replay button for keyboard or
                        // controller navigation.
                        GameCtrl.Instance.uiManager.eventSystem.SetSelectedGameObject(replayBtnObj);
                        yield break;
                    }
                }
                yield return 0;
            }
        }

        public void FinishStarAnim(Transform starTrans)
        {
            EffectManager.Instance.PlayEffect("StarEffect", starTrans, Vector3.zero, true);
            // Every star plays the effect, but only the one named "starR" starts the experience
            // bar.
            if (starTrans.name == "starR")
            {
                canProgress = true;
            }
        }

        public void RestartGame()
        {
            GameData.Experience = GameData.experience;
            GameManager.startScene = "Game";
            // Reloads the current scene and leaves the start scene and page in GameManager's
            // static fields.
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

        public void SelectLevel()
        {
            GameData.Experience = GameData.experience;
            GameManager.startScene = "Home";
            GameManager.startPage = "SelectLevel";
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

        public void BackToMainMenu()
        {
            GameData.Experience = GameData.experience;
            GameManager.startScene = "Home";
            GameManager.startPage = "MainMenu";
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

        void OnDisable()
        {
            // If the screen closes mid-animation, the bar stops and the displayed experience jumps
            // to the target.
            StopCoroutine("ExperienceProgress");
            GameData.Experience = GameData.experience;
        }

    }
}
