/*
 * Runs one level of placing stackers. StartGame, reached from OnEnable, RestartGame and NextGame,
 * loads the level into three parallel queues of prefab names, sizes and rotations, spawns its
 * fixed stackers and advances the game state. While the state is Start, Update hands out the next
 * queued stacker at the spawn point, moves it by keyboard or touch and drops it where no collider
 * blocks. After the queue empties, the level passes once stackers settle or time runs out;
 * GameFailed ends it as a loss.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class StackerGameCtrl : Singleton<StackerGameCtrl>
{
    /// <summary>
    /// Shared by every instance; when true, Init shuffles the queue and results are reported as
    /// random levels.
    /// </summary>
    public static bool isRandomMode;
    public StackerData dataManager;
    /// <summary>
    /// Parallel queues: index 0 of each describes the next stacker, and all three are popped
    /// together.
    /// </summary>
    public List<String> stackers;
    public List<String> stackerSize;
    public List<String> stackerEuler;
    public Vector2 spawnPos = new Vector2(-27, 9);

    /// <summary>
    /// Scales a touch's per-frame pixel delta; a 10-pixel horizontal drag gives 3, clamped to 2 in
    /// Update.
    /// </summary>
    public const float cMobileSensitivity = 0.3f;

    public int currentLevel = 1;

    /// <summary>
    /// Clamps the held stacker's x and lower y; Update caps y at 12 instead of yMax.
    /// </summary>
    public readonly PublicDefinitions.Boundary cAlivingBoundary =
    new PublicDefinitions.Boundary(-30f, 30f, -16f, 30f);

    public float moveSpeed = 60f;

    public PublicDefinitions.GameStateClass gameState = new PublicDefinitions.GameStateClass();
    public Stacker holdingStacker;

    public List<Stacker> fixedStackers = new List<Stacker>();

    public List<Stacker> gameStackers = new List<Stacker>();

    public StackerUICtrl uiCtrl;

    public StackerAudioCtrl audioCtrl;

    /// <summary>
    /// Seconds after the queue empties: stillness is tested only after cWaitToStartMovingCheck, and
    /// the level passes anyway after cWaitToCheckPass.
    /// </summary>
    public const float cWaitToCheckPass = 8f;
    public const float cWaitToStartMovingCheck = 2f;
    /// <summary>
    /// Compared with squared speed, so a stacker counts as still below 0.01 units per second.
    /// </summary>
    public const float cStackerMovingSqrThreshold = 0.0001f;
    /// <summary>
    /// -1 means the pass timer hasn't started.
    /// </summary>
    public float startCheckPassTime = -1;

    private Vector3 lastMousePos = Vector3.zero;

    public bool isWin = false;

    private void OnEnable()
    {
        StartGame();
    }

    /// <summary>
    /// Init runs first so the state is None and level data is loaded before the UI resets and the
    /// state advances.
    /// </summary>
    private void StartGame() {
        Init();
        uiCtrl.Init();
        gameState.EnterToNextState();
    }

    void Init() {
        gameState.CurState = PublicDefinitions.GameStateClass.GameState.None;
        // Read from the manager on each start, so NextGame increments it there first.
        currentLevel = StackerGameManager.Instance.currentLevel;
        dataManager.Init();
        startCheckPassTime = -1;
        fixedStackers = new List<Stacker>();
        gameStackers = new List<Stacker>();
        spawnPos = dataManager.GetLevelSpawnPosByIndex(currentLevel);
        stackers = new List<String>(dataManager.GetLevelStackerByIndex(currentLevel).Split('|'));
        stackerSize = new List<String>(dataManager.GetLevelStackerSizeByIndex(currentLevel).Split('|'));
        stackerEuler = new List<String>(dataManager.GetLevelStackerEulerByIndex(currentLevel).Split('|'));
        if (StackerGameCtrl.isRandomMode)
            RandomizeStackers();
        // On mismatch Init stops here, spawning no fixed stackers and showing no title.
        if (stackers.Count != stackerSize.Count || stackers.Count != stackerEuler.Count)
        {
            Debug.LogError("Wrong level info with different length: " + stackers.Count + " " + stackerSize.Count +
                " " + stackerEuler.Count);
            return;
        }

        String[] fixedStackerNames = dataManager.GetLevelFixedStackerByIndex(currentLevel).Split('|');
        String[] fixedStackerSizes = dataManager.GetLevelFixedStackerSizeByIndex(currentLevel).Split('|');
        String[] fixedStackerEulers = dataManager.GetLevelFixedStackerEulerByIndex(currentLevel).Split('|');
        String[] fixedStackerPos = dataManager.GetLevelFixedStackerPosByIndex(currentLevel).Split('|');
        if (fixedStackerNames.Length != fixedStackerSizes.Length || fixedStackerNames.Length != fixedStackerEulers.Length ||
            fixedStackerNames.Length != fixedStackerPos.Length)
        {
            Debug.LogError("Wrong level info with different length: " + fixedStackerNames.Length + " " + fixedStackerSizes.Length +
                " " + fixedStackerEulers.Length + " " + fixedStackerPos.Length);
            return;
        }
        // Fixed stackers get their listed positions and true as Init's last argument;
        // fixedStackers keeps them for ClearGame.
        for (int i = 0; i < fixedStackerNames.Length; i++)
        {
            Stacker stacker = (Instantiate(Resources.Load("Prefabs/" + fixedStackerNames[i])) as GameObject).GetComponent<Stacker>();
            stacker.transform.position = ELTENIXUtilities.ConvertStringToVector2(fixedStackerPos[i]);
            stacker.Init(fixedStackerNames[i], ELTENIXUtilities.ConvertStringToVector2(fixedStackerSizes[i]), float.Parse(fixedStackerEulers[i]), true);
            fixedStackers.Add(stacker);
        }
        uiCtrl.ShowLevelTitle(dataManager.GetLevelNameByIndex(currentLevel));
    }

    void Update()
    {
        if (gameState.CurState != PublicDefinitions.GameStateClass.GameState.Start) {
            return;
        }
        // Spawns whenever nothing is held; once the queue is empty this runs the pass check every
        // frame.
        if (holdingStacker == null)
        {
            GetTheNextStacker();
        }
        else
        {
            float horizontalInput = Input.GetAxis("Horizontal");
            float verticalInput = Input.GetAxis("Vertical");

            // A touch replaces keyboard input; its delta is clamped to ±2 horizontally and ±1
            // vertically.
            if(Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);
                horizontalInput = Mathf.Clamp(cMobileSensitivity * touch.deltaPosition.x, -2f, 2f);
                verticalInput = Mathf.Clamp(cMobileSensitivity * touch.deltaPosition.y, -1f, 1f);
            }
            if (horizontalInput != 0 || verticalInput != 0)
            {
                Vector3 modifiedPos = holdingStacker.transform.position;
                // Speed is per second: input 1, moveSpeed 60 and a 0.02 s frame move it 1.2 units.
                modifiedPos.x = holdingStacker.transform.position.x + horizontalInput * moveSpeed * Time.deltaTime;
                modifiedPos.y = holdingStacker.transform.position.y + verticalInput * moveSpeed * Time.deltaTime;
                holdingStacker.transform.position = new Vector3(Mathf.Clamp(modifiedPos.x,
               cAlivingBoundary.xMin, cAlivingBoundary.xMax),
               Mathf.Clamp(modifiedPos.y,
               cAlivingBoundary.yMin, 12f), 0);
            }
            // release a stacker
            if (Input.GetKeyDown("space") || Input.GetKeyDown((KeyCode)10) || Input.GetButtonDown("Submit")
            || Input.GetMouseButtonDown(0) || Input.GetButtonDown("Fire1"))
            {
                if(CheckCanReleaseStacker())
                    ReleaseTheStacker();
            }
        }

    }

    bool CheckCanReleaseStacker() {
        // The held stacker's collider is off, so only other colliders within cOverlapRadius of
        // overlapCenter block the drop; a blocked drop is ignored.
        Collider2D found = Physics2D.OverlapCircle(holdingStacker.overlapCenter, Stacker.cOverlapRadius);
        return found == null;
    }

    void GetTheNextStacker()
    {
        if (stackers.Count == 0 || stackerSize.Count == 0 || stackerEuler.Count == 0)
        {
            CheckToPassTheLevel();
            return;
        }
        // Refreshed before the pops, so the UI sees the stacker being spawned still in the queue.
        uiCtrl.RefreshStackers(stackers, stackerSize, stackerEuler);
        Stacker stacker = (Instantiate(Resources.Load("Prefabs/" + stackers[0])) as GameObject).GetComponent<Stacker>();
        stacker.Init(stackers[0], ELTENIXUtilities.ConvertStringToVector2(stackerSize[0]), float.Parse(stackerEuler[0]), false);
        stackers.RemoveAt(0);
        stackerSize.RemoveAt(0);
        stackerEuler.RemoveAt(0);
        gameStackers.Add(stacker);
        holdingStacker = stacker;
        stacker.transform.position = spawnPos;
        // The collider stays off while held so the stacker passes through placed ones until
        // ReleaseTheStacker enables it.
        stacker.collider2D.enabled = false;
    }

    /// <summary>
    /// One shuffled index list rebuilds all three lists, so names keep their sizes and rotations;
    /// indexes [2,0,1] put old entry 2 first in each.
    /// </summary>
    public void RandomizeStackers()
    {
        List<int> indexes = new List<int>();
        for (int i = 0; i < stackers.Count; i++)
            indexes.Add(i);
        indexes = this.RandomSortList<int>(indexes);
        List<string> stackersRandom = new List<string>();
        List<string> stackerSizeRandom = new List<string>();
        List<string> stackerEulerRandom = new List<string>();
        for (int i = 0; i < indexes.Count; i++)
        {
            stackersRandom.Add(stackers[indexes[i]]);
            stackerSizeRandom.Add(stackerSize[indexes[i]]);
            stackerEulerRandom.Add(stackerEuler[indexes[i]]);
        }
        stackers = stackersRandom;
        stackerSize = stackerSizeRandom;
        stackerEuler = stackerEulerRandom;
    }
    private void ReleaseTheStacker() {
        audioCtrl.PlayPlaceAudio();
        // Physics takes over, and clearing holdingStacker makes the next Update spawn another.
        holdingStacker.rigidbody2D.isKinematic = false;
        holdingStacker.collider2D.enabled = true;
        holdingStacker = null;
    }

    void CheckToPassTheLevel()
    {
        if (startCheckPassTime < 0) {
            startCheckPassTime = Time.timeSinceLevelLoad;
        }
        // Until the UI sets isStackersCheckingStill only the clock is shown, but the timer already
        // runs: emptied at t=20, stillness is tested after t=22 and the pass is forced after t=28.
        if (!uiCtrl.isStackersCheckingStill)
        {
            uiCtrl.DisplayClock();
        }
        else {
            if(Time.timeSinceLevelLoad - startCheckPassTime > cWaitToStartMovingCheck) {
                if (Time.timeSinceLevelLoad - startCheckPassTime > cWaitToCheckPass || CheckAllStackersAreStill()) {
                    PassTheLevel();
                }
            }
        }
    }

    public bool CheckAllStackersAreStill() {
        // One moving stacker keeps the level waiting; fixed stackers aren't checked, and an empty
        // list counts as still.
        bool shouldContinueWaiting = false;
        foreach (Stacker stacker in gameStackers) {
            if (stacker.rigidbody2D.velocity.sqrMagnitude >= cStackerMovingSqrThreshold) {
                shouldContinueWaiting = true;
            }
        }
        return !shouldContinueWaiting;
    }

    void PassTheLevel() {
        Debug.Log("Passed the level!");
		audioCtrl.PlayTickAudio(false);
        isWin = true;
        gameState.CurState = PublicDefinitions.GameStateClass.GameState.End;
        audioCtrl.PlayGameWin();
        // Saves only when this is the furthest unlocked level, so replaying an earlier one never
        // lowers progress.
        if (currentLevel == PlayerPrefsManager.StackerPrefs.LoadCurrentLevel())
            PlayerPrefsManager.StackerPrefs.SaveCurrentLevel(currentLevel + 1);
        uiCtrl.ShowGameResult();
        if(isRandomMode)  
            Umeng.GA.FinishLevel("RandomLevel " + StackerGameManager.Instance.currentLevel.ToString());
        else
            Umeng.GA.FinishLevel("NormalLevel " + StackerGameManager.Instance.currentLevel.ToString());
    }

    public void GameFailed() {
        Debug.Log("Game Over!");
        isWin = false;
        gameState.CurState = PublicDefinitions.GameStateClass.GameState.End;
		audioCtrl.PlayTickAudio(false);
        audioCtrl.PlayGameLose();
        uiCtrl.ShowGameResult();
        if (isRandomMode)
            Umeng.GA.FailLevel("RandomLevel " + StackerGameManager.Instance.currentLevel.ToString());
        else
            Umeng.GA.FailLevel("NormalLevel " + StackerGameManager.Instance.currentLevel.ToString());
    }

    public void RestartGame() {
        ClearGame();
        StartGame();
    }

    public void NextGame() {
        ClearGame();
        StackerGameManager.Instance.currentLevel++;
        StartGame();
    }

    public void ClearGame() {
        // None first so Update stops acting; objects are destroyed at once, before StartGame
        // spawns the next set.
        gameState.CurState = PublicDefinitions.GameStateClass.GameState.None;
        audioCtrl.PlayTickAudio(false);
        foreach (Stacker gameStacker in gameStackers)
        {
            DestroyImmediate(gameStacker.gameObject);
        }
        foreach (Stacker fixedStacker in fixedStackers)
        {
            DestroyImmediate(fixedStacker.gameObject);
        }
    }

    /// <summary>
    /// Inserts each item at a random index from 0 to the new list's count, leaving the input
    /// untouched.
    /// </summary>
    public List<T> RandomSortList<T>(List<T> list)
    {
        System.Random random = new System.Random();
        List<T> newList = new List<T>();
        foreach (T item in list)
        {
            newList.Insert(random.Next(newList.Count + 1), item);
        }
        return newList;
    }
}
