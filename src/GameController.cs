using UnityEngine;

/// <summary>
/// Match driver: after the kick-off countdown of startDelay seconds it runs the match clock, keeps
/// the HUD's time and goals current, and at the end shows the result from the goal counts.
/// </summary>
public class GameController : MonoBehaviour
{
    public static int playerGoals;             // 玩家进球数
    public static int cpuGoals;                // CPU进球数
    public static float startDelay = 3f;       // 开球前倒计时的时长

    public FootballUIManager uiManager;        // 比赛界面
    public float gameTime = 60f;               // 比赛时长（秒）

    private float remainingTime;                // 剩余时间
    private bool isGameOver;                    // 比赛是否已结束

    // 新的一场比赛
    private void Awake()
    {
        playerGoals = 0;
        cpuGoals = 0;
        remainingTime = gameTime;
    }

    private void Start()
    {
        uiManager.UpdateGoals(playerGoals, cpuGoals);
        uiManager.UpdateTime(Mathf.CeilToInt(remainingTime));
    }

    // The clock runs in scaled time, so it stands still while the game is paused.
    private void Update()
    {
        if (isGameOver || Time.timeSinceLevelLoad < startDelay)
            return;

        remainingTime = Mathf.Max(remainingTime - Time.deltaTime, 0f);
        uiManager.UpdateTime(Mathf.CeilToInt(remainingTime));
        uiManager.UpdateGoals(playerGoals, cpuGoals);

        if (remainingTime <= 0f)
        {
            isGameOver = true;
            // 1 胜，0 平，-1 负
            uiManager.GameOver(playerGoals > cpuGoals ? 1 : (playerGoals == cpuGoals ? 0 : -1));
        }
    }
}
