using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// RollingBall game screen UI: level and moves left, the result panel (restart, next level, back to
/// the level page), undo, and the guide of the first levels with its arrows.
/// </summary>
public class BallGameUICtrl : MonoBehaviour
{
    /// <summary>
    /// guideContents is indexed by level like the tables of RollingBallGameCtrl (entry 0 unused), so
    /// its length decides which levels have a guide. While guideArrow is shown, its to - from is the
    /// tilt of the next move; guideArrows are level 1's arrows in turn.
    /// </summary>
    [Serializable]
    public class GameGuide
    {
        public GameObject[] guideContents;
        public TweenPos[] guideArrows;
        public TweenPos guideArrow;
        private int arrowIndex;

        public void ShowGuideArrow()
        {
            if (arrowIndex >= guideArrows.Length)
                return;
            guideArrow = guideArrows[arrowIndex++];
            guideArrow.gameObject.SetActive(true);
        }
    }

    public GameGuide gameGuide;
    public GameObject guidePanel;
    public Text levelTxt;
    public Text movesTxt;
    public GameObject resultPanel;
    public Text resultTxt;
    public GameObject nextBtn;

    void OnEnable()
    {
        Singleton<BallAudioCtrl>.Instance.PlayGameMusic();
    }

    void Update()
    {
        levelTxt.text = "第" + Singleton<RollingBallGameCtrl>.Instance.currentLevel + "关";
        movesTxt.text = "剩余步数 " + Singleton<RollingBallGameCtrl>.Instance.moveLeft;
    }

    public void ShowGameResult()
    {
        var ctrl = Singleton<RollingBallGameCtrl>.Instance;
        resultPanel.SetActive(true);
        resultTxt.text = ctrl.isWin ? "恭喜过关！" : "挑战失败";
        // The level tables stop at 15, so there is no next level after the last one.
        nextBtn.SetActive(ctrl.isWin && ctrl.currentLevel < RollingBallGameCtrl.cMovesByLevel.Length - 1);
    }

    public void ShowGameGuide(int level)
    {
        guidePanel.SetActive(true);
        for (int i = 0; i < gameGuide.guideContents.Length; i++)
        {
            if (gameGuide.guideContents[i] != null)
                gameGuide.guideContents[i].SetActive(i == level);
        }
        if (level == 1)
            gameGuide.ShowGuideArrow();
    }

    /// <summary>
    /// Closing the guide stores its level, so it is not shown again.
    /// </summary>
    public void CloseGuide()
    {
        guidePanel.SetActive(false);
        Singleton<RollingBallGameCtrl>.Instance.SetGuideIndex();
    }

    public void RestartGame()
    {
        resultPanel.SetActive(false);
        Singleton<RollingBallGameCtrl>.Instance.RestartGame();
    }

    public void NextGame()
    {
        resultPanel.SetActive(false);
        Singleton<RollingBallGameCtrl>.Instance.NextGame();
    }

    /// <summary>
    /// Puts the pieces back to the snapshot taken before the last counted move and gives that move
    /// back; only between moves while playing.
    /// </summary>
    public void Undo()
    {
        var ctrl = Singleton<RollingBallGameCtrl>.Instance;
        if (!ctrl.gameState.CheckIsInGame() || ctrl.roundState != 0)
            return;
        if (ctrl.levelCtrl.RevertToLastMove(RollingBallGameCtrl.cMovesByLevel[ctrl.currentLevel] - ctrl.moveLeft - 1))
            ctrl.moveLeft++;
    }

    public void BackToLevel()
    {
        resultPanel.SetActive(false);
        guidePanel.SetActive(false);
        if (gameGuide.guideArrow != null)
            Destroy(gameGuide.guideArrow.gameObject);
        Singleton<RollingBallGameCtrl>.Instance.isGuiding = false;
        Singleton<RollingBallGameCtrl>.Instance.ClearGame();
        Singleton<BallAudioCtrl>.Instance.PlayMenuMusic();
        Singleton<BallGameManager>.Instance.LoadLevel("Level");
    }
}
