/*
 * Runs the end-of-round results screen: on enable it shows length, kills, current level and the
 * experience gained, then a coroutine fills the experience bar once the third star animation
 * reports in. GameData.Experience holds the saved total and is stepped up toward
 * GameData.experience, the round's new total. Each level threshold crossed pauses for an upgrade
 * panel and a lucky draw before the bar continues. Leaving through restart or level select first
 * commits experience via SaveData, so an interrupted animation loses nothing.
 */
using Snaker;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Umeng;
namespace Snaker;

public class GameBalanceUIManager : MonoBehaviour
{
    public Text lengthTxt;
    public Text killTxt;
    public Text levelTxt;
    public Text addExperienceTxt;
    public Image experienceImg;
    public GameObject replayBtnObj;
    public GameObject luckyDrawObj;
    private int level;
    /// <summary>
    /// Stays false until FinishStarAnim sees star3, holding the bar still while the stars play.
    /// </summary>
    private bool canProgress;

    public void OnEnable()
    {
        // Clearing the selection keeps navigation off every button until the bar finishes and
        // focuses the replay button.
        EventSystem.current.SetSelectedGameObject(null);
        canProgress = false;
        lengthTxt.text = PlayerSnaker.Instance.score.ToString();
        killTxt.text = Singleton<GameController>.Instance.killCount.ToString();
        // Level comes from the saved total, before this round's gain is added.
        level = GameData.GetLevelByExperience(GameData.Experience);
        levelTxt.text = level.ToString();
        addExperienceTxt.text = "+" + (GameData.experience - GameData.Experience).ToString();
        StartCoroutine("ExperienceProgress");
    }

    IEnumerator ExperienceProgress()
    {
        var minExperience = GameData.GetUpgradeExperience(level);
        var maxExperience = GameData.GetUpgradeExperience(level + 1);
        // Fill is the share of the current level span reached, e.g. thresholds 100 and 300 with
        // 150 experience gives 0.25.
        experienceImg.fillAmount = (float)(GameData.Experience - minExperience) / (maxExperience - minExperience);
        while (!canProgress) {
            yield return 0;
        }
        while (GameData.Experience < GameData.experience)
        {
            // Climbs at about 500 points per second, roughly 8 per frame at 60 frames per second.
            GameData.Experience += (int)(Time.deltaTime * 500);
            experienceImg.fillAmount = (float)(GameData.Experience - minExperience) / (maxExperience - minExperience);
            // On level-up it reports the level to analytics, shows Upgrade for three seconds,
            // grants a box, then waits until the lucky draw object is switched off before
            // recomputing the thresholds for the new level.
            if (GameData.Experience >= maxExperience)
            {
                level++;
                GA.SetUserLevel(level);
                levelTxt.text = level.ToString();
                Singleton<GameController>.Instance.uiManager.SendMessage("AddUIGroup", "Upgrade");
                yield return new WaitForSeconds(3);
                Singleton<GameController>.Instance.uiManager.SendMessage("HideUIGroup", "Upgrade");
                GameData.BoxCount++;
                Singleton<GameController>.Instance.uiManager.SendMessage("AddUIGroup", "LuckyDraw");
                while (luckyDrawObj.activeSelf)
                {
                    yield return 0;
                }
                Singleton<GameController>.Instance.uiManager.SendMessage("HideUIGroup", "LuckyDraw");
                minExperience = GameData.GetUpgradeExperience(level);
                maxExperience = GameData.GetUpgradeExperience(level + 1);
            }
            yield return 0;
        }

        // The last step can overshoot the target, so the total is set to it exactly.
        GameData.Experience = GameData.experience;
        experienceImg.fillAmount = (float)(GameData.Experience - minExperience) / (maxExperience - minExperience);
        EventSystem.current.SetSelectedGameObject(replayBtnObj);
    }

    public void FinishStarAnim(Transform starTrans)
    {
        Singleton<EffectManager>.Instance.PlayEffect("StarEffect", starTrans, Vector3.zero, true);
        // Every star plays its effect, but only the third unlocks the bar.
        if (starTrans.name == "star3")
        {
            canProgress = true;
        }
    }

    public void RestartGame()
    {
        SaveData();
        Singleton<GameManager>.Instance.LoadLevel("Game");
    }

    public void SelectLevel()
    {
        SaveData();
        // Picks which Home page opens on return, then clears the mode.
        switch(GameController.gameMode)
        {
            case GameController.GameMode.ENDLESS:
                GameManager.startPage = "SelectLevel";
                break;
            case GameController.GameMode.TIME:
            case GameController.GameMode.SCORE:
            case GameController.GameMode.COMPETITION:
				GameManager.startPage = "Chapter2";
                break;
            case GameController.GameMode.FFA:
            case GameController.GameMode.SURVIVAL:
				GameManager.startPage = "Chapter3";
                break;
        }
        GameController.gameMode = GameController.GameMode.NULL;
        Singleton<GameManager>.Instance.LoadLevel("Home");
    }

    private void OnDisable()
    {
        // Stopping by name matches the name-based StartCoroutine in OnEnable.
        StopCoroutine("ExperienceProgress");
    }

    void SaveData()
    {
        GameData.Experience = GameData.experience;
        // Outside endless mode the doubling bonuses last one round only.
        if (GameController.gameMode != GameController.GameMode.ENDLESS)
        {
            GameData.DoubleLength = 0;
            GameData.DoubleExperience = 0;
        }

    }
}
