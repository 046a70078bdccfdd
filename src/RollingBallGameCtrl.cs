/*
 * Runs one rolling-ball level. It loads the level and camera settings for the level number held by
 * BallGameManager, turns a keyboard axis or a touch swipe into a tilted Physics.gravity, and
 * judges a win or a loss once nothing is moving. A move is accepted only while roundState is 0 and
 * cAccelerateDuration has passed since the last move. RollingBallLevelCtrl's
 * CheckMovedAndSetMoveLeft coroutine then waits for the motion to stop, decrements moveLeft when
 * something moved, and sets roundState back to 0. ClearGame runs before StartGame in restarts, so
 * the old level is gone before the next one is looked up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RollingBallGameCtrl : Singleton<RollingBallGameCtrl>
{
    public PublicDefinitions.GameStateClass gameState = new PublicDefinitions.GameStateClass();
    public readonly Vector3 cOriginalGravity = new Vector3(0, -9.81f, 0);
    /// <summary>
    /// Every per-level array is indexed by the level number, so each one needs an entry for every
    /// level that can be loaded. cMovesByLevel gives the move budget a level starts with.
    /// </summary>
    public static int[] cMovesByLevel = new int[] { 99, 2, 3, 4, 3, 5, 5, 2, 4, 9, 7, 6, 5, 7, 6, 14 };
    public static float[] cCamDistanceByLevel = new float[] { 5.5f, 5.5f, 5.5f, 5.5f, 4.2f, 5.5f, 3.96f, 5.5f, 5.5f, 2.27f, 5.5f, 4.35f, 3.09f, 4.36f, 4.88f, 5.5f };
    public static float[] cCamHeightByLevel = new float[] { 6.8f, 6.8f, 6.8f, 6.8f, 8.34f, 6.8f, 9.13f, 6.8f, 6.8f, 10.31f, 6.8f, 9.55f, 9.72f, 7.71f, 8.41f, 6.8f };
    public static float[] cCamAngleByLevel = new float[] { 15f, 15f, 15f, 15f, -11.6f, 15f, 15f, 15f, 15f, -8.8f, 15f, 14.46f, -7.19f, 15f, -8.93f, 15f };
    public static Vector3[] cCamTgtLocalPosByLevel = new Vector3[] { Vector3.zero, new Vector3(0, 0, -0.25f),
                        new Vector3(0,0,-0.25f), new Vector3(0,0,-0.25f), new Vector3(0.05f, 0, -0.16f), 
                        new Vector3(0,0,-0.25f), new Vector3(-0.06f, 0, -0.16f), new Vector3(0,0,-0.25f),
                        new Vector3(0,0,-0.25f), new Vector3(0.05f, 0, -0.05f), new Vector3(0,0,-0.25f),
                        new Vector3(-0.06f, 0, -0.16f), new Vector3(0.07f, 0, -0.09f), new Vector3(0, 0, -0.19f), new Vector3(0, 0, -0.13f), new Vector3(0, 0, -0.25f)};

    public int currentLevel = 1;
    public const float cGravityConst = 15f;
    public const float cTouchThreshold = 3f;
    public const float cAccelerateDuration = 0.6f;
    public BallGameUICtrl UICtrl;
    public RollingBallLevelCtrl levelCtrl;
    public UnityStandardAssets.Utility.SmoothFollow cameraCtrl;
    public Transform camTarget;
    public int moveLeft = 0;
    public int roundState = 0;
    public bool isWin;
    public bool isGuiding;
    /// <summary>
    /// Time of the last accepted move. Update uses it both to restore normal gravity and to gate
    /// the next move.
    /// </summary>
    private float lastMoveTime;
    public int guideIndex = 0;

    void OnEnable()
    {
        StartGame();
    }

    private void StartGame()
    {   
        gameState.CurState = PublicDefinitions.GameStateClass.GameState.LoadLevel;
        currentLevel = Singleton<BallGameManager>.Instance.currentLevel;
        // moveLeft is set before any level prefab is instantiated, so RollingBallLevelCtrl.Awake
        // can size its move record from it.
        moveLeft = cMovesByLevel[currentLevel];
        cameraCtrl.Distance = cCamDistanceByLevel[currentLevel];
        cameraCtrl.Height = cCamHeightByLevel[currentLevel];
        cameraCtrl.CameraAngle = cCamAngleByLevel[currentLevel];
        camTarget.localPosition = cCamTgtLocalPosByLevel[currentLevel];

        // A level already in the scene is reused. Otherwise the prefab "Levels/Level<n>" is loaded
        // from Resources.
        levelCtrl = FindObjectOfType<RollingBallLevelCtrl>();
        if (levelCtrl == null)
        {
            GameObject goLevel = Instantiate(Resources.Load("Levels/Level" + currentLevel)) as GameObject;
            levelCtrl = goLevel.GetComponent<RollingBallLevelCtrl>();
        }

        gameState.EnterToNextState();
        roundState = 0;

        CheckToPopupGuide();

        Singleton<EffectManager>.Instance.ClearEffect();
    }

    public void ClearGame()
    {
        gameState.CurState = PublicDefinitions.GameStateClass.GameState.LoadLevel;
        // DestroyImmediate removes the old level at once, so the FindObjectOfType call in the
        // StartGame that follows cannot find it again within the same frame.
        DestroyImmediate(levelCtrl.gameObject);
        levelCtrl = null;
        Time.timeScale = 1f;
        Physics.gravity = cOriginalGravity;
    }
    public void RestartGame()
    {
        ClearGame();
        StartGame();
    }

    public void NextGame()
    {
        ClearGame();
        Singleton<BallGameManager>.Instance.currentLevel++;
        StartGame();
    }

    private void Update()
    {
        if (levelCtrl == null)
            return;

        bool bMoving = levelCtrl.CheckObjectsMoving();
        // Gravity falls back to normal cAccelerateDuration seconds after a move, even outside
        // play, so each tilt lasts only that long.
        if (Time.time - lastMoveTime > cAccelerateDuration)
        {
            Physics.gravity = cOriginalGravity;
        }

        if (gameState.CurState != PublicDefinitions.GameStateClass.GameState.InPlay)
            return;

        // Win is tested first, so clearing the last ball on the final move (moveLeft 0) counts as
        // a win, not a loss.
        if (!bMoving && moveLeft >= 0 && levelCtrl.balls.Find(obj => obj.gameObject.activeSelf) == null)
        {
            GameWin();
        }
        else if(!bMoving && moveLeft <= 0)
        {
            GameLose();
        }

        Vector2 convertedInput = ConvertInputToGravity();

        if (Time.time - lastMoveTime > cAccelerateDuration && roundState == 0 && convertedInput != Vector2.zero)
        {
            // The slot index is the number of moves already made. For example, a budget of 4 with
            // moveLeft 4 writes slot 0. The coroutine reads that same slot before it decrements
            // moveLeft.
            levelCtrl.WriteMovingObjectsPos(cMovesByLevel[currentLevel] - moveLeft);

            // Example: with the camera at 15 degrees and Horizontal at 0.5, convertedInput is
            // (0.5, 0), so gravity x takes cGravityConst with the sign of 0.5 and y stays at
            // -9.81.
            Physics.gravity = new Vector3(ELTENIXUtilities.Sign(convertedInput.x) * cGravityConst, cOriginalGravity.y, ELTENIXUtilities.Sign(convertedInput.y) * cGravityConst);
            Singleton<BallAudioCtrl>.Instance.PlayMove();
            // The coroutine is started on levelCtrl by name, so levelCtrl.OnDestroy can stop it by
            // that same name.
            levelCtrl.StartCoroutine("CheckMovedAndSetMoveLeft");

            if(UICtrl.gameGuide.guideArrow != null)
            {
                // While a guide arrow exists, its from-to vector replaces the player's direction,
                // and the arrow is then destroyed.
                Physics.gravity = cOriginalGravity + (UICtrl.gameGuide.guideArrow.to - UICtrl.gameGuide.guideArrow.from) * cGravityConst;
                Destroy(UICtrl.gameGuide.guideArrow.gameObject);
            }

            lastMoveTime = Time.time;
            // This blocks further moves until the coroutine sets roundState back to 0.
            roundState = 1;
        }
    }

    /// <summary>
    /// Keeps one axis only, with x taking precedence over y, and turns it to match the camera's yaw
    /// quadrant: [-45,45) or [315,405) passes it unchanged, [45,135) rotates it one way, and so on.
    /// For example, an angle of 90 with x=1 gives (0,-1). An angle outside every listed range, such
    /// as 500, returns zero.
    /// </summary>
    public Vector2 ConvertInputToGravity()
    {
        Vector2 convertedInput = Vector2.zero;
        float x = Input.GetAxis("Horizontal");
        float y = Input.GetAxis("Vertical");

        // The first touch's swipe overrides the keyboard value on its dominant axis when its delta
        // exceeds cTouchThreshold pixels. A delta of (10, 4) sets x to 10, while a delta of (2, 1)
        // changes nothing.
        if(Input.touchCount > 0)
        {
            Vector2 touchDelta = Input.GetTouch(0).deltaPosition;
            if (Mathf.Abs(touchDelta.x) > Mathf.Abs(touchDelta.y) && Mathf.Abs(touchDelta.x) > cTouchThreshold)
                x = touchDelta.x;
            else if (Mathf.Abs(touchDelta.y) >= Mathf.Abs(touchDelta.x) && Mathf.Abs(touchDelta.y) > cTouchThreshold)
                y = touchDelta.y;
        }

        if ((cameraCtrl.CameraAngle < 45f && cameraCtrl.CameraAngle >= -45f) || (cameraCtrl.CameraAngle < 405f && cameraCtrl.CameraAngle >= 315f))
        {
            if (x != 0)
                convertedInput = Vector2.right * x;
            else if (y != 0)
                convertedInput = Vector2.up * y;
        }
        else if ((cameraCtrl.CameraAngle < -45f && cameraCtrl.CameraAngle >= -135f) || (cameraCtrl.CameraAngle < 315f && cameraCtrl.CameraAngle >= 225f))
        {
            if (x != 0)
                convertedInput = Vector2.up * x;
            else if (y != 0)
                convertedInput = -Vector2.right * y;
        }
        else if(cameraCtrl.CameraAngle < 135f && cameraCtrl.CameraAngle >= 45f)
        {
            if (x != 0)
                convertedInput = -Vector2.up * x;
            else if (y != 0)
                convertedInput = Vector2.right * y;
        }
        else if (cameraCtrl.CameraAngle < 225f && cameraCtrl.CameraAngle >= 135f)
        {
            if (x != 0)
                convertedInput = -Vector2.right * x;
            else if (y != 0)
                convertedInput = -Vector2.up * y;
        }

        return convertedInput;
    }

    /// <summary>
    /// Turns off collisions among layer-31 objects for 0.2 seconds, then turns them back on.
    /// </summary>
    public IEnumerator IgnoreCollisionWithCube()
    {
        Physics.IgnoreLayerCollision(31, 31, true);
        yield return new WaitForSeconds(0.2f);
        Physics.IgnoreLayerCollision(31, 31, false);
    }

    public void GameWin()
    {
        isWin = true;
        isGuiding = false;
        gameState.CurState = PublicDefinitions.GameStateClass.GameState.PlayCompleted;

        // Progress is saved only when the level won is the highest one unlocked, so replaying an
        // earlier level never lowers it.
        if (currentLevel == PlayerPrefsManager.RollingBallPrefs.LoadCurrentLevel())
            PlayerPrefsManager.RollingBallPrefs.SaveCurrentLevel(currentLevel + 1);

        // Plays a success effect at every GamePoint in the scene. The result panel appears after
        // WaitForShowGameResult's 2-second delay, while GameLose shows it at once.
        GamePoint[] gamePoints = FindObjectsOfType(typeof(GamePoint)) as GamePoint[];
        foreach(GamePoint point in gamePoints)
            Singleton<EffectManager>.Instance.PlayEffect("Success", point.transform.position, true);

        StartCoroutine(WaitForShowGameResult());

        Umeng.GA.FinishLevel(currentLevel.ToString());
    }

    public void GameLose()
    {
        isWin = false;
        gameState.CurState = PublicDefinitions.GameStateClass.GameState.PlayCompleted;
        UICtrl.ShowGameResult();
        Umeng.GA.FailLevel(currentLevel.ToString());
    }

    IEnumerator WaitForShowGameResult()
    {
        yield return new WaitForSeconds(2f);
        UICtrl.ShowGameResult();
    }

    public void CheckToPopupGuide()
    {
        // A guide pops up only for a level beyond the last one guided that also has guide content.
        // guideIndex then records this level; for example, a stored index of 2 at level 3 shows
        // guide 3.
        if (currentLevel > GetGuideIndex() && currentLevel < UICtrl.gameGuide.guideContents.Length)
        {
            isGuiding = true;
            guideIndex = currentLevel;
            UICtrl.ShowGameGuide(currentLevel);
        }
    }
    /// <summary>
    /// Loads the stored index lazily while the in-memory value is 0. A stored 0 is therefore read
    /// again on every call.
    /// </summary>
    public int GetGuideIndex()
    {
        if (guideIndex == 0)
            guideIndex = PlayerPrefs.GetInt("BallGuideIndex");
        return guideIndex;
    }
    /// <summary>
    /// Persists guideIndex. CheckToPopupGuide only updates the field, so a new index is not stored
    /// until this runs.
    /// </summary>
    public void SetGuideIndex()
    {
        PlayerPrefs.SetInt("BallGuideIndex", guideIndex);
    }
}
