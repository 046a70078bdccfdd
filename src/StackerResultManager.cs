/*
 * Fills the result panel of the stacking game each time it is enabled, reading isWin, the current
 * level and isRandomMode from the StackerGameCtrl singleton. It stores the matching action for the
 * confirm button. A win on the final level returns to level selection. The first ordinary win
 * below it shows a one-time random-mode notice whose confirm turns random mode on, and later
 * ordinary wins continue to the next level. Random-mode wins return to level selection, and losses
 * restart the level. ConfirmBtn runs whatever action OnEnable stored.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class StackerResultManager : MonoBehaviour
{
    public TweenScale tweenScale;
    public Image bgImg;
    public Image titleImg;
    public Text contentTxt;
    public Text buttonTxt;
    public Sprite winSprite;
    public Sprite loseSprite;
    public Sprite randomTitle;
    public Sprite winTitle;
    public Sprite loseTitle;
    public Sprite passTitle;
    public Button confirmBtn;
    /// <summary>
    /// Set by OnEnable; ConfirmBtn does nothing while it is null.
    /// </summary>
    Action onConfirm;

    void OnEnable()
    {
        // Restarting the scale tween from its start makes the panel animate in on every showing,
        // not only the first.
        tweenScale.ResetToBeginning();
        tweenScale.Play();
        if (Singleton<StackerGameCtrl>.Instance.isWin)
        {
            bgImg.sprite = winSprite;
            if (!StackerGameCtrl.isRandomMode)
            {
                // Equality with the level count marks the final level; winning it offers only a
                // return to level selection.
                if (Singleton<StackerGameCtrl>.Instance.currentLevel == Singleton<StackerGameCtrl>.Instance.dataManager.GetLevelCount())
                {
                    titleImg.sprite = passTitle;
                    titleImg.SetNativeSize();
                    contentTxt.text = "游戏会更新解锁\n更多关卡，等待您的挑战！";
                    buttonTxt.text = "确定";
                    onConfirm = () =>
                    {
                        Singleton<StackerGameCtrl>.Instance.uiCtrl.SendMessage("HideUIGroup", "GameResult");
                        Singleton<StackerGameCtrl>.Instance.uiCtrl.SendMessage("ShowUIGroup", "Game");
                        Singleton<StackerGameCtrl>.Instance.uiCtrl.BackToLevel();
                    };
                }
                else if (PlayerPrefsManager.StackerPrefs.LoadGuideRandomMode() == 0)
                {
                    PlayerPrefsManager.StackerPrefs.SaveGuideRandomMode();
                    titleImg.sprite = randomTitle;
                    titleImg.SetNativeSize();
                    contentTxt.text = "随机模式开启啦！\n快去试试吧！";
                    buttonTxt.text = "确定";
                    onConfirm = () =>
                    {
                        // Switching the static isRandomMode on before leaving keeps it set after
                        // the return to level selection.
                        StackerGameCtrl.isRandomMode = true;
                        Singleton<StackerGameCtrl>.Instance.uiCtrl.SendMessage("HideUIGroup", "GameResult");
                        Singleton<StackerGameCtrl>.Instance.uiCtrl.SendMessage("ShowUIGroup", "Game");
                        Singleton<StackerGameCtrl>.Instance.uiCtrl.BackToLevel();
                    };
                }
                else
                {
                    titleImg.sprite = winTitle;
                    titleImg.SetNativeSize();
                    contentTxt.text = "继续玩下一关";
                    buttonTxt.text = "继续";
                    onConfirm = () =>
                    {
                        NextLevel();
                    };
                }
            }
            else
            {
                // In random mode a win never leads to NextLevel; both branches return to level
                // selection and differ only in the title and text.
                if (Singleton<StackerGameCtrl>.Instance.currentLevel == Singleton<StackerGameCtrl>.Instance.dataManager.GetLevelCount())
                {
                    titleImg.sprite = passTitle;
                    titleImg.SetNativeSize();
                    contentTxt.text = "游戏会更新解锁\n更多关卡，等待您的挑战！";
                    buttonTxt.text = "确定";
                    onConfirm = () =>
                    {
                        Singleton<StackerGameCtrl>.Instance.uiCtrl.SendMessage("HideUIGroup", "GameResult");
                        Singleton<StackerGameCtrl>.Instance.uiCtrl.SendMessage("ShowUIGroup", "Game");
                        Singleton<StackerGameCtrl>.Instance.uiCtrl.BackToLevel();
                    };
                }
                else
                {
                    titleImg.sprite = winTitle;
                    titleImg.SetNativeSize();
                    contentTxt.text = "恭喜过关！";
                    buttonTxt.text = "确定";
                    onConfirm = () =>
                    {
                        Singleton<StackerGameCtrl>.Instance.uiCtrl.SendMessage("HideUIGroup", "GameResult");
                        Singleton<StackerGameCtrl>.Instance.uiCtrl.SendMessage("ShowUIGroup", "Game");
                        Singleton<StackerGameCtrl>.Instance.uiCtrl.BackToLevel();
                    };
                }
            }
        }
        else
        {
            titleImg.sprite = loseTitle;
            titleImg.SetNativeSize();
            bgImg.sprite = loseSprite;
            contentTxt.text = "重新开始游戏";
            buttonTxt.text = "重玩";
            // A loss keeps the current level and restarts it.
            onConfirm = () =>
            {
                Singleton<StackerGameCtrl>.Instance.uiCtrl.SendMessage("HideUIGroup", "GameResult");
                Singleton<StackerGameCtrl>.Instance.uiCtrl.SendMessage("ShowUIGroup", "Game");
                Singleton<StackerGameCtrl>.Instance.RestartGame();
            };
        }
    }

    void NextLevel()
    {
        Singleton<StackerGameCtrl>.Instance.uiCtrl.SendMessage("HideUIGroup", "GameResult");
        Singleton<StackerGameCtrl>.Instance.uiCtrl.SendMessage("ShowUIGroup", "Game");
        Singleton<StackerGameCtrl>.Instance.NextGame();
    }

    public void ConfirmBtn()
    {
        // Clears the UI selection first, so the confirm button does not stay selected once the
        // result group is hidden.
        Singleton<StackerGameCtrl>.Instance.uiCtrl.eventSystem.SetSelectedGameObject(null);
        if (onConfirm != null)
        {
            onConfirm.Invoke();
        }
    }
}
