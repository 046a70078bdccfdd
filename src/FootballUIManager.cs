/*
 * Runs the match screen's play, pause and game-over states, switching UI groups by sending
 * ShowUIGroup to the same GameObject. Pausing stores the time scale and sets it and the audio
 * volume to zero, and unpausing restores both; the restart and menu buttons unpause before loading
 * a scene so audio is not left muted. Score and time text are pushed in through UpdateGoals and
 * UpdateTime. GameOver builds the result panel from the saved player role, the CPU avatar and
 * GameController's goal totals.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class FootballUIManager : MonoBehaviour
{
    // 游戏状态
    private enum Status
    {
        PLAY,
        PAUSE,
        GAMEOVER
    }
    
    internal bool isPaused;                    // 暂停状态
    /// <summary>
    /// Only meaningful after PauseGame; before any pause it holds 0.
    /// </summary>
    private float savedTimeScale;              // 暂停之前的时间缩放值

    // Menu
    public Text playerGoalsTxt;                // 玩家得分的文字
    public Text cpuGoalsTxt;                   // CPU得分的文字
    public Text timeTxt;                       // 游戏剩余时间的文字

    // GameOver
    public Image gameOverStateImg;             // 游戏结束时胜负状态的图片
    public Image lightImg;                     // 光芒的图片
    public Image playerImg;                    // 玩家头像图标
    public Image cpuImg;                       // CPU头像图标
    public Sprite winSprite;                   // 表示胜利的图标
    public Sprite drawSprite;                  // 表示平局的图标
    public Sprite loseSprite;                  // 表示失败的图标
    public Sprite drawLightSprite;             // 平局时的光芒图标
    public Sprite unDrawLightSprite;           // 胜负时的光芒图标
    public Text gameOverScore;                 // 游戏结束时的比分
    public TweenPos playerTP;                  // 玩家头像移动
    public TweenPos cpuTP;                     // CPU头像移动
    public GameObject playerSuccessLight;      // 胜利光芒
    public TweenScale playerTS;                // 胜利光芒的动画
    public TweenScale cpuTS;
    public TweenRot playerTR;                  // 失败光芒的动画
    public TweenRot cpuTR;

    public EventSystem eventSystem;            // 事件系统

    /// <summary>
    /// Gates input: the pause key works only in PLAY, Btn_Pause ignores GAMEOVER, and GameOver sets
    /// GAMEOVER as its last step.
    /// </summary>
    private Status currentStatus;              // 游戏运行状态

    // Awake()
    // 初始化游戏
    private void Awake()
    {
        isPaused = false;
        Time.timeScale = 1f;
        // Resets the physics step to 0.02 seconds and the time scale to 1, because both persist
        // across scene loads.
        Time.fixedDeltaTime = 0.02f;

        // SendMessage reaches only components on this GameObject, so a ShowUIGroup handler must
        // sit beside this one.
        SendMessage("ShowUIGroup", "Game");

        currentStatus = Status.PLAY;
    }

    // Update()
    // p->暂停
    private void Update()
    {
        // P triggers on press but Escape on release; outside PLAY neither does anything, so this
        // key never unpauses.
        if ((Input.GetKeyDown(KeyCode.P) || Input.GetKeyUp(KeyCode.Escape)) && currentStatus == Status.PLAY)
        {
            PauseGame();
        }
    }

    // BtnPause()
    // 暂停游戏
    public void Btn_Pause()
    {
        if (currentStatus == Status.GAMEOVER)
            return;

        // The default branch is unreachable here because GAMEOVER returned above.
        switch (currentStatus)
        {
            case Status.PLAY:
                PauseGame();
                break;
            case Status.PAUSE:
                UnPauseGame();
                break;
            default:
                currentStatus = Status.PLAY;
                break;
        }
    }

    // BtnResume()
    // 继续游戏
    public void Btn_Resume()
    {
        // Unlike Btn_Pause there is no GAMEOVER guard, so in GAMEOVER the default branch only sets
        // the status to PLAY, leaving the time scale and UI group unchanged; after that the pause
        // key works again.
        switch (currentStatus)
        {
            case Status.PLAY:
                PauseGame();
                break;
            case Status.PAUSE:
                UnPauseGame();
                break;
            default:
                currentStatus = Status.PLAY;
                break;
        }
    }

    public void Btn_Restart()
    {
        // UnPauseGame restores the audio volume and time scale before the reload; the new scene's
        // Awake then sets the time scale to 1.
        UnPauseGame();
        Application.LoadLevel(Application.loadedLevelName);
    }

    public void Btn_Menu()
    {
        UnPauseGame();
        Application.LoadLevel("HeadSoccer_Menu");
    }

    // PauseGame()
    // 暂停游戏逻辑的执行，但是UI任然可以点击
    private void PauseGame()
    {
        Debug.Log("Game is Paused...");

        isPaused = true;
        savedTimeScale = Time.timeScale;
        // A zero time scale halts updates driven by Time.deltaTime and physics;
        // AudioListener.volume is global, so silence lasts until UnPauseGame.
        Time.timeScale = 0f;
        AudioListener.volume = 0f;

        SendMessage("ShowUIGroup", "Pause");

        currentStatus = Status.PAUSE;
    }

    // UnPauseGame()
    // 继续游戏逻辑的执行
    private void UnPauseGame()
    {
        Debug.Log("Unpause");
        isPaused = false;
        Time.timeScale = savedTimeScale;
        AudioListener.volume = 1f;

        SendMessage("ShowUIGroup", "Game");

        currentStatus = Status.PLAY;

        // Clears the EventSystem selection so no button stays selected after the pause panel
        // hides.
        eventSystem.SetSelectedGameObject(null);
    }
    
    // UpdateGoals(int,int)
    // 更新当前玩家的得分
    public void UpdateGoals(int playerGoals, int cpuGoals)
    {
        playerGoalsTxt.text = playerGoals.ToString();
        cpuGoalsTxt.text = cpuGoals.ToString();
    }

    // UpdateTime(int)
    // 同步游戏剩余时间
    public void UpdateTime(int remainingTime)
    {
        timeTxt.text = remainingTime.ToString();
    }

    // 刷新结束面板
    public void GameOver(int state)
    {
        // State 1 is a win, 0 a draw, and any other value a loss; the winner's head is scaled 0.9
        // and the loser's 0.65 at x ±560, while a draw gives both 0.8 at ±500.
        if (state == 1)
        {
            gameOverStateImg.sprite = winSprite;
            lightImg.sprite = unDrawLightSprite;
            // Player role indices run 1 to 4 and go straight into the path, while the CPU avatar
            // index from Random.Range(0, 4) is 0 to 3 and needs +1; with role 3 the path is
            // Players/Player-Head-03-c.
            playerImg.sprite = Resources.Load<Sprite>(string.Format("Players/Player-Head-0{0}-c", PlayerPrefsManager.FootballPrefs.LoadCurrentRole()));
            cpuImg.sprite = Resources.Load<Sprite>(string.Format("Players/Player-Head-0{0}-f", CpuController.selectedCpuAvatar + 1));
            playerImg.transform.parent.localScale = Vector3.one * 0.9f;
            cpuImg.transform.parent.localScale = Vector3.one * 0.65f;
            playerTP.to = new Vector3(-560, playerTP.to.y, playerTP.to.z);
            cpuTP.to = new Vector3(560, cpuTP.to.y, cpuTP.to.z);
            lightImg.transform.localScale = Vector3.one;

            playerSuccessLight.SetActive(true);
            playerTS.enabled = true;
            // Enabling the tweens starts the winner's scale animation and the loser's rotation
            // animation.
            cpuTR.enabled = true;
        }
        else if (state == 0)
        {
            gameOverStateImg.sprite = drawSprite;
            lightImg.sprite = drawLightSprite;
            // Draw faces blink through endless coroutines that run until this object is disabled
            // or destroyed; each GameOver call with 0 starts two more.
            StartCoroutine(BlinkEyes(playerImg, Resources.Load<Sprite>(string.Format("Players/Player-Head-0{0}-n", PlayerPrefsManager.FootballPrefs.LoadCurrentRole())), Resources.Load<Sprite>(string.Format("Players/Player-Head-0{0}-c", PlayerPrefsManager.FootballPrefs.LoadCurrentRole()))));
            StartCoroutine(BlinkEyes(cpuImg, Resources.Load<Sprite>(string.Format("Players/Player-Head-0{0}-n", CpuController.selectedCpuAvatar + 1)), Resources.Load<Sprite>(string.Format("Players/Player-Head-0{0}-c", CpuController.selectedCpuAvatar + 1))));
            playerImg.transform.parent.localScale = Vector3.one * 0.8f;
            cpuImg.transform.parent.localScale = Vector3.one * 0.8f;
            playerTP.to = new Vector3(-500 , playerTP.to.y, playerTP.to.z);
            cpuTP.to = new Vector3(500, cpuTP.to.y, cpuTP.to.z);
            lightImg.transform.localScale = Vector3.one;
        }
        else
        {
            gameOverStateImg.sprite = loseSprite;
            lightImg.sprite = unDrawLightSprite;
            playerImg.sprite = Resources.Load<Sprite>(string.Format("Players/Player-Head-0{0}-f", PlayerPrefsManager.FootballPrefs.LoadCurrentRole()));
            cpuImg.sprite = Resources.Load<Sprite>(string.Format("Players/Player-Head-0{0}-c", CpuController.selectedCpuAvatar + 1));
            playerImg.transform.parent.localScale = Vector3.one * 0.65f;
            cpuImg.transform.parent.localScale = Vector3.one * 0.9f;
            playerTP.to = new Vector3(-560, playerTP.to.y, playerTP.to.z);
            cpuTP.to = new Vector3(560, cpuTP.to.y, cpuTP.to.z);
            // A negative x scale mirrors the light image for a loss; the win and draw branches
            // reset it to one.
            lightImg.transform.localScale = new Vector3(-1, 1, 1);
            playerTR.enabled = true;
            cpuTS.enabled = true;
        }
        
        // Resizing after the sprite swaps makes each image match its new sprite's pixel size; in a
        // draw the blink coroutine has already set the open-eyes sprite before this runs, because
        // it executes up to its first yield.
        lightImg.SetNativeSize();
        playerImg.SetNativeSize();
        cpuImg.SetNativeSize();
        gameOverStateImg.SetNativeSize();

        // The score comes from GameController's static totals, not from anything passed to
        // GameOver.
        gameOverScore.text = string.Format("{0}:{1}", GameController.playerGoals, GameController.cpuGoals);

        SendMessage("ShowUIGroup", "GameOver");

        // Setting GAMEOVER blocks the pause key and Btn_Pause.
        currentStatus = Status.GAMEOVER;
    }

    private IEnumerator BlinkEyes(Image roleSprite, Sprite openEyes, Sprite closeEyes)
    {
        while(true)
        {
            roleSprite.sprite = openEyes;
            // Eyes stay open for 2 to 3 seconds and closed for 0.1 to 0.3 seconds, in scaled time.
            yield return new WaitForSeconds(Random.Range(2f, 3f));
            roleSprite.sprite = closeEyes;
            yield return new WaitForSeconds(Random.Range(0.1f, 0.3f));
        }
    }
}
