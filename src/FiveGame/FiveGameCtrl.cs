/*
 * Runs a five-in-a-row board game. A home menu picks player-first, AI-first or two-player mode,
 * GameInit sets up the sides, and Update then drives each turn from keyboard or gamepad input or
 * from the AI. Each move is stored twice: as a pooled FivePiece at a local position, and as a
 * value in the board array the AI reads. PlayerMove, AIMove and UndoLastMove keep the two in step
 * through the index conversions at the end. After every move CheckIsWin walks connected pieces in
 * four directions, and GameOver picks the result panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace FiveGame
{
    public class FiveGameCtrl : MonoBehaviour
    {
        public enum GameType
        {
            PlayerVsAI_PlayerFirst,
            PlayerVsAI_AIFirst,
            PlayerVsPlayer
        }
        /// <summary>
        /// Static, so the mode chosen in StartGame belongs to the class rather than one instance.
        /// StartGame casts a plain int to this enum, so 0, 1 and 2 follow the member order above.
        /// </summary>
        public static GameType gameType = GameType.PlayerVsAI_PlayerFirst;
        public enum IngameState
        {
            BlackTurn,
            WhiteTurn
        }
        /// <summary>
        /// Whose turn it is. Cast to int it is also the piece colour passed to FivePiece.Init (0
        /// black, 1 white) and the grey level of the cursor tint.
        /// </summary>
        public IngameState ingameState = IngameState.BlackTurn;
        public PublicDefinitions.GameStateClass gameState = new PublicDefinitions.GameStateClass();

        public GameObject piecePrefab;
        public Transform pieceParent;
        public Transform cursor;
        public const float cTotalMoveTime = 300f;
        public const float cCursorMoveInterval = 0.3f;
        public Image cursorImage;
        public Text name1;
        public Text name2;
        public bool isWhiteAI = false;
        public bool isBlackAI = false;
        /// <summary>
        /// Seconds each side has spent on its turns. Update adds to them only during a game, and
        /// only for the side to move.
        /// </summary>
        public float whiteMoveTime = 0;
        public float blackMoveTime = 0;
        /// <summary>
        /// Number the next piece will carry. It is 1 before the first move, raised by EnterNextMove
        /// and lowered by UndoLastMove, so the last placed piece has pieceIndex moveIndex - 1.
        /// </summary>
        public int moveIndex = 0;
        float lastMoveCursorTime = 0;
        public EventSystem es;
        public RectTransform pausePanel;
        public RectTransform resultPanel;
        public RectTransform homePanel;
        public RectTransform confirmPanel;
        public GameObject ingameInstrucment;
        public GameObject winBg;
        public GameObject nameBg;
        public Button pauseContinue;
        public Button resultRestart;
        public Button homeSingle;
        public Button homePvp;
        public Button homeExit;
        public Button confirmExit;
        public RectTransform pauseSelected;
        public RectTransform resultSelected;
        public RectTransform quitSelected;
        public Sprite win;
        public Sprite lose;
        public Sprite draw;
        public Image winLose;
        public Text resultName;

        public Text homeTxt1;
        public Text homeTxt2;
        public Text homeTxt3;
        /// <summary>
        /// Which home menu is showing: 1 is the top menu, 2 the single-player submenu that picks
        /// who moves first.
        /// </summary>
        int homeState = 1;
        public ObjectPool<FivePiece> piecePool = new ObjectPool<FivePiece>();
        /// <summary>
        /// AI-side board in AI coordinates: the first index comes from the game y, the second from
        /// the game x. Values are Const.EMPTY, PLAYER or COMPUTER, and iniParam allocates the inner
        /// arrays.
        /// </summary>
        private int[][] board = new int[Const.BOARD_WIDTH][];
        void Awake()
        {
            Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "Android");

            // Each home button scales its label to 1.2x while selected and back to 1x on deselect,
            // so keyboard or gamepad focus is visible.
            EventTriggerListener.Get(homeSingle.gameObject).onSelect += delegate (GameObject go)
            {
                go.GetComponentInChildren<Text>().rectTransform.localScale = 1.2f * Vector3.one;
            };
            EventTriggerListener.Get(homeSingle.gameObject).onDeSelect += delegate (GameObject go)
            {
                go.GetComponentInChildren<Text>().rectTransform.localScale = 1f * Vector3.one;
            };

            EventTriggerListener.Get(homePvp.gameObject).onSelect += delegate (GameObject go)
            {
                go.GetComponentInChildren<Text>().rectTransform.localScale = 1.2f * Vector3.one;
            };
            EventTriggerListener.Get(homePvp.gameObject).onDeSelect += delegate (GameObject go)
            {
                go.GetComponentInChildren<Text>().rectTransform.localScale = 1f * Vector3.one;
            };

            EventTriggerListener.Get(homeExit.gameObject).onSelect += delegate (GameObject go)
            {
                go.GetComponentInChildren<Text>().rectTransform.localScale = 1.2f * Vector3.one;
            };
            EventTriggerListener.Get(homeExit.gameObject).onDeSelect += delegate (GameObject go)
            {
                go.GetComponentInChildren<Text>().rectTransform.localScale = 1f * Vector3.one;
            };
        }
        // Use this for initialization
        void Start()
        {
            // Starts in Ready with the first home button focused. A match begins only when a home
            // button reaches StartGame.
            gameState.CurState = PublicDefinitions.GameStateClass.GameState.Ready;
            piecePool.Init(piecePrefab, 100, 10, pieceParent, false);
            es.SetSelectedGameObject(homeSingle.gameObject);
        }

        IEnumerator GameInit()
        {
            // The board is reallocated here, which is why ResetGame leaves the old array alone.
            iniParam();

            // Black always moves first. The AI takes black in AI-first mode, white in player-first
            // mode, and neither side in two-player mode. name1 labels black and name2 white, which
            // GameOver relies on when naming the winner.
            if (gameType == GameType.PlayerVsAI_AIFirst)
            {
                isBlackAI = true;
                isWhiteAI = false;
                name1.text = "电脑";
                name2.text = "玩家1";
            }
            else if (gameType == GameType.PlayerVsAI_PlayerFirst)
            {
                isBlackAI = false;
                isWhiteAI = true;
                name1.text = "玩家1";
                name2.text = "电脑";
            }
            else
            {
                isBlackAI = false;
                isWhiteAI = false;
                name1.text = "玩家1";
                name2.text = "玩家2";
            }


            ingameState = IngameState.BlackTurn;
            cursorImage.color = Color.black;
            moveIndex = 1;
            // Short delay before gameState advances. Until gameState reports an in-game state,
            // Update does no turn handling.
            yield return new WaitForSeconds(0.2f);
            gameState.EnterToNextState();
            Singleton<AudioManager>.Instance.PlayGameMusic();
        }

        // Update is called once per frame
        void Update()
        {
            // While a panel is open, its selection frame is moved onto whatever button the event
            // system has selected, so focus changes show without per-button handlers.
            if(confirmPanel.gameObject.activeSelf)
            {
                if (es.currentSelectedGameObject != null)
                {
                    quitSelected.localPosition = es.currentSelectedGameObject.GetComponent<RectTransform>().localPosition;
                }
            }
            if (gameState.CurState == PublicDefinitions.GameStateClass.GameState.GameState_Pause)
            {
                if (es.currentSelectedGameObject != null)
                {
                    pauseSelected.localPosition = es.currentSelectedGameObject.GetComponent<RectTransform>().localPosition;
                }
            }
            else if (gameState.CurState == PublicDefinitions.GameStateClass.GameState.GameState_GameOver)
            {
                if (es.currentSelectedGameObject != null)
                {
                    resultSelected.localPosition = es.currentSelectedGameObject.GetComponent<RectTransform>().localPosition;
                }
            }

            // Menus, pause and results end the frame here, so nothing below runs outside a game.
            if (!gameState.CheckIsInGame())
            {
                return;
            }

            //AI Move
			if ((ingameState == IngameState.BlackTurn && isBlackAI) || (ingameState == IngameState.WhiteTurn && isWhiteAI))
            {
                AIMove((int)ingameState);
            }

            //toggle cursor position
            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                CursorMoving(Vector3.left);
            }
            else if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                CursorMoving(Vector3.right);
            }
            else if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                CursorMoving(Vector3.up);
            }
            else if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                CursorMoving(Vector3.down);
            }

			// Time is charged to the side to move. On an AI side the frame ends here, so the
			// confirm, undo and pause keys are read only on a human turn.
			if (ingameState == IngameState.BlackTurn)
            {
                blackMoveTime += Time.deltaTime;
                if (isBlackAI)
                {
                    return;
                }
            }
			else if (ingameState == IngameState.WhiteTurn)
            {
                whiteMoveTime += Time.deltaTime;
                if (isWhiteAI)
                {
                    return;
                }
            }

            if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown((KeyCode)10) || Input.GetButtonDown("Fire1") || Input.GetButtonDown("Submit"))
            {
                PlayerMove();
            }

            // Undo takes back the last move; in AI games it also takes back the AI's reply (see
            // UndoLastMove).
            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Fire2"))
            {
                UndoLastMove();
            }

            if (Input.GetKeyDown(KeyCode.Menu) || Input.GetKeyDown(KeyCode.Alpha1) || Input.GetButtonDown("Fire3"))
            {
                DisplayPausePanel();
            }
        }

        /// <summary>
        /// Steps the cursor one grid cell (Const.WIDTH) in dir, then clamps both axes to -450..450.
        /// Presses that would leave that range keep the cursor on the border.
        /// </summary>
        void CursorMoving(Vector3 dir)
        {
            if (dir == Vector3.zero)
            {
                return;
            }

            cursor.localPosition += dir * Const.WIDTH;

            cursor.localPosition = Vector3.Min(cursor.localPosition, 450 * (Vector3.right + Vector3.up));
            cursor.localPosition = Vector3.Max(cursor.localPosition, -450 * (Vector3.right + Vector3.up));
        }

        public void PlayerMove()
        {
            // A piece within 10 units of the cursor (squared distance under 100) means the point
            // is taken, so the press is ignored.
            int findPieceInCursorIndex = piecePool.UsingList.FindIndex(obj => (obj.transform.localPosition - cursor.localPosition).sqrMagnitude < 100f);
            if (findPieceInCursorIndex >= 0)
            {
                return;
            }
            var curPiece = piecePool.Pop(true);
            curPiece.Init(ingameState == IngameState.BlackTurn ? 0 : 1, cursor.localPosition, moveIndex);
            // The cursor position is rounded to a grid index and converted to AI coordinates, e.g.
            // game index (2, -3) becomes board[6][11].
            var index = ConvertGameIndexToAIIndex(new AI.Point(GetXIndexFromPos(cursor.localPosition), GetYIndexFromPos(cursor.localPosition)));
            board[index.X][index.Y] = Const.PLAYER;
            Singleton<AudioManager>.Instance.PlayMove();

            // The win check runs before the turn flips, so a win is reported for the mover's
            // colour. EnterNextMove still runs afterwards.
            CheckIsWin(curPiece);

            EnterNextMove();
        }

        private void EnterNextMove()
        {
            ingameState = ingameState == IngameState.BlackTurn ? IngameState.WhiteTurn : IngameState.BlackTurn;
            // Tints the cursor with the new side's colour: BlackTurn (0) gives (0,0,0,1), black;
            // WhiteTurn (1) gives (1,1,1,1), white.
            cursorImage.color = new Color((int)ingameState, (int)ingameState, (int)ingameState, 1);
            moveIndex++;
        }

        public void UndoLastMove()
        {
            // At moveIndex 1 no piece has been placed, so there is nothing to take back.
            if (moveIndex <= 1)
                return;
            moveIndex--;
            ingameState = ingameState == IngameState.BlackTurn ? IngameState.WhiteTurn : IngameState.BlackTurn;
            cursorImage.color = new Color((int)ingameState, (int)ingameState, (int)ingameState, 1);
            // After the decrement, moveIndex equals the pieceIndex of the last placed piece, which
            // is looked up among the pieces in use.
            var undoPiece = piecePool.UsingList.Find(obj => obj.pieceIndex == moveIndex);
            var index = ConvertGameIndexToAIIndex(new AI.Point(GetXIndexFromPos(undoPiece.transform.localPosition), GetYIndexFromPos(undoPiece.transform.localPosition)));
            board[index.X][index.Y] = Const.EMPTY;
            piecePool.Push(undoPiece);
            Singleton<AudioManager>.Instance.PlayGoBack();
            // If undoing handed the turn to an AI side, one more move is undone so a human is to
            // move again. Player-first example: at moveIndex 5 the first call removes white piece
            // 4, lands on White (AI) and recurses, removing black piece 3 and leaving black to
            // move at moveIndex 3. In AI-first mode at moveIndex 2 the recursion stops at the
            // moveIndex guard, and Update lets the AI replay its opening.
            if ((ingameState == IngameState.BlackTurn && isBlackAI) || (ingameState == IngameState.WhiteTurn && isWhiteAI))
                UndoLastMove();
        }

        public void DisplayPausePanel()
        {
            // Leaving the in-game state stops Update from handling moves until HidePausePanel sets
            // Playing again.
            gameState.CurState = PublicDefinitions.GameStateClass.GameState.GameState_Pause;

            pausePanel.gameObject.SetActive(true);
            // Moving the panel last among its siblings draws it above the rest of the UI.
            pausePanel.SetAsLastSibling();
            ingameInstrucment.SetActive(false);

            es.SetSelectedGameObject(pauseContinue.gameObject);
        }

        public void HidePausePanel()
        {
            gameState.CurState = PublicDefinitions.GameStateClass.GameState.Playing;

            pausePanel.gameObject.SetActive(false);
            ingameInstrucment.SetActive(true);
        }

        /// <summary>
        /// Shows a named winner. DisplayOtherResult instead shows a lose or draw sprite and hides
        /// the winner background and name; HideResultPanel turns those back on.
        /// </summary>
        public void DisplayWinResult(string winName)
        {
            Singleton<AudioManager>.Instance.PlayGameWin();
            resultPanel.gameObject.SetActive(true);
            resultPanel.SetAsLastSibling();
            ingameInstrucment.SetActive(false);

            es.SetSelectedGameObject(resultRestart.gameObject);

            winLose.sprite = win;
            winBg.SetActive(true);
            nameBg.SetActive(true);
            resultName.text = winName;
        }

        public void DisplayOtherResult(Sprite sprt)
        {
            Singleton<AudioManager>.Instance.PlayGameLose();
            resultPanel.gameObject.SetActive(true);
            resultPanel.SetAsLastSibling();
            ingameInstrucment.SetActive(false);

            es.SetSelectedGameObject(resultRestart.gameObject);

            winLose.sprite = sprt;
            winBg.SetActive(false);
            nameBg.SetActive(false);
        }

        public void HideResultPanel()
        {
            winBg.SetActive(true);
            nameBg.SetActive(true);
            resultPanel.gameObject.SetActive(false);
            ingameInstrucment.SetActive(true);
        }

        /// <summary>
        /// Handles home buttons 1 to 3. The same three labels are reused, so their meaning depends
        /// on homeState. Top menu: 1 opens the first-move submenu, 2 starts two-player, 3 asks to
        /// quit. Submenu: 1 player first, 2 AI first, 3 returns to the top menu.
        /// </summary>
        public void HomeClickButtons(int btnIndex)
        {
            if (homeState == 1)
            {
                if (btnIndex == 1)
                {
                    homeTxt1.text = "玩家先手";
                    homeTxt2.text = "电脑先手";
                    homeTxt3.text = "返 回";
                    homeState = 2;
                }
                else if (btnIndex == 2)
                {
                    StartGame(2);
                }
                else
                {
                    DisplayQuitPanel();
                }
            }
            else if (homeState == 2)
            {
                if (btnIndex == 1)
                {
                    StartGame(0);
                }
                else if (btnIndex == 2)
                {
                    StartGame(1);
                }
                else
                {
                    homeTxt1.text = "单人模式";
                    homeTxt2.text = "双人对战";
                    homeTxt3.text = "退出游戏";
                    homeState = 1;
                }
            }
        }

        public void DisplayQuitPanel()
        {
            confirmPanel.gameObject.SetActive(true);
            confirmPanel.SetAsLastSibling();
            es.SetSelectedGameObject(confirmExit.gameObject);
        }

        public void HideQuitPanel()
        {
            confirmPanel.gameObject.SetActive(false);
            // Focus returns to the first home button so keyboard and gamepad navigation keeps
            // working.
            es.SetSelectedGameObject(homeSingle.gameObject);
        }

        public void ConfirmQuit()
        {
            Application.Quit();
        }

        public void HideHomePanel()
        {
            homePanel.gameObject.SetActive(false);
        }

        public void DisplayHomePanel()
        {
            Singleton<AudioManager>.Instance.PlayMenuMusic();
            homePanel.gameObject.SetActive(true);
            es.SetSelectedGameObject(homeSingle.gameObject);
        }

        /// <summary>
        /// Puts the home menu back at its top level so it shows the right labels on return, stores
        /// the mode, hides the menu and starts GameInit as a coroutine.
        /// </summary>
        void StartGame(int _gameType)
        {
            homeTxt1.text = "单人模式";
            homeTxt2.text = "双人对战";
            homeTxt3.text = "退出游戏";
            homeState = 1;
            gameType = (GameType)_gameType;
            HideHomePanel();
            StartCoroutine(GameInit());
        }

        /// <summary>
        /// Clears both panels, returns to Ready and sends every piece back to the pool. The loop
        /// ends only once Push has taken each piece out of UsingList.
        /// </summary>
        public void ResetGame()
        {
            HidePausePanel();
            HideResultPanel();
            // Set after HidePausePanel, which switches to Playing, so the game ends up Ready.
            gameState.CurState = PublicDefinitions.GameStateClass.GameState.Ready;
            while(piecePool.UsingList.Count > 0)
            {
                piecePool.Push(piecePool.UsingList[0]);
            }
        }

        public void BackToHome()
        {
            ResetGame();
            DisplayHomePanel();
        }

        /// <summary>
        /// Replays the last mode, which the static gameType still holds.
        /// </summary>
        public void RestartGame()
        {
            ResetGame();
            StartCoroutine(GameInit());
        }
        #region 工具方法
        /// <summary>
        /// Allocates a fresh empty 19x19 board. PlayerMove and AIMove index board, so this must run
        /// before the first move.
        /// </summary>
        private void iniParam()
        {
            for (int i = 0; i < Const.BOARD_WIDTH; i++)
            {
                board[i] = new int[Const.BOARD_WIDTH];
                for (int j = 0; j < Const.BOARD_WIDTH; j++)
                {
                    board[i][j] = Const.EMPTY;// 空白点初始化为0  
                }
            }
        }

        private void AIMove(int aiColor)
        {
            AI.Point AIIndex;
            // The AI's opening move is board[9][9], which converts to game index (0, 0), the board
            // centre.
            if (moveIndex == 1)
            {
                AIIndex = new AI.Point(9, 9);
            }
            else
            {
                AIIndex = AI.getBestPos(board);
            }
            int fallX = AIIndex.X;
            int fallY = AIIndex.Y;
            // An X of -1 from getBestPos is passed straight to GameOver, where -1 is the draw
            // code.
            if (fallX == -1)//和棋  
            {
                GameOver(fallX);
                return;
            }

            var curPiece = piecePool.Pop(true);
            var gameIndex = ConvertAIIndexToGameIndex(AIIndex);
            // Converts back to a local position by multiplying the game index by the cell width.
            var gameMovePos = new Vector3(gameIndex.X * Const.WIDTH, gameIndex.Y * Const.WIDTH, 0f);
            curPiece.Init(ingameState == IngameState.BlackTurn ? 0 : 1, gameMovePos, moveIndex);
            board[fallX][fallY] = Const.COMPUTER;
            Singleton<AudioManager>.Instance.PlayMove();

            CheckIsWin(curPiece);

            EnterNextMove();
        }

        /// <summary>
        /// Counts, in each of four line directions, how many same-colour pieces connect to
        /// startPiece, and ends the game at 5 or more. FindNearPieceCount adds to the shared
        /// findCount. That counter and the pieceChecked flags are reset between directions, so each
        /// direction counts from scratch. Example: two black pieces left and two right of
        /// startPiece in one row give a row count of 5, the start itself included.
        /// </summary>
        public void CheckIsWin(FivePiece startPiece)
        {
            findCount = 0;
            int[] findCountArray = new int[4];
            for (int algorithm = 0; algorithm < 4; algorithm++)
            {
                FindNearPieceCount(startPiece, algorithm);
                findCountArray[algorithm] = findCount;
                ResetAllPiecesToUncheck();
                findCount = 0;
            }
            var maxFindCount = Mathf.Max(findCountArray[0], findCountArray[1], findCountArray[2], findCountArray[3]);
            Debug.Log("max find count: " + maxFindCount);
            if(maxFindCount >= 5)
            {
                GameOver((int)startPiece.type);
                return;
            }
            else
            {
                ResetAllPiecesToUncheck();
            }

        }

        public int findCount = 0;
        /// <summary>
        /// Depth-first walk from start. It marks and counts start, collects same-type pieces on the
        /// same line through it that lie within distance 71, and recurses into those not yet
        /// checked. It therefore follows an unbroken chain both ways along one line.
        /// </summary>
        void FindNearPieceCount(FivePiece start, int algorithm)
        {
            SetAPieceToCheck(start);
            List<FivePiece> findPieces = null;
            switch (algorithm)
            {
                default:
                    return;
                case 0:
                    //row
                    findPieces = piecePool.UsingList.FindAll(obj => obj != start && obj.type == start.type && Mathf.Abs(obj.transform.localPosition.y - start.transform.localPosition.y) < 1 && Vector3.Distance(obj.transform.localPosition, start.transform.localPosition) < 71);
                    break;
                case 1:
                    //col
                    findPieces = piecePool.UsingList.FindAll(obj => obj != start && obj.type == start.type && Mathf.Abs(obj.transform.localPosition.x - start.transform.localPosition.x) < 1 && Vector3.Distance(obj.transform.localPosition, start.transform.localPosition) < 71);
                    break;
                case 2:
                    //从下往上增加45度
                    findPieces = piecePool.UsingList.FindAll(obj => obj != start && obj.type == start.type && Mathf.Abs((obj.transform.localPosition.y - obj.transform.localPosition.x) - (start.transform.localPosition.y - start.transform.localPosition.x)) < 1 && Vector3.Distance(obj.transform.localPosition, start.transform.localPosition) < 71);
                    break;
                case 3:
                    //从上往下增加45度
                    findPieces = piecePool.UsingList.FindAll(obj => obj != start && obj.type == start.type && Mathf.Abs((obj.transform.localPosition.y + obj.transform.localPosition.x) - (start.transform.localPosition.y + start.transform.localPosition.x)) < 1 && Vector3.Distance(obj.transform.localPosition, start.transform.localPosition) < 71);
                    break;
            }
            
            foreach(var obj in findPieces)
            {
                if(!obj.pieceChecked)
                    FindNearPieceCount(obj, algorithm);
            }
        }

        void SetAPieceToCheck(FivePiece piece)
        {
            piece.pieceChecked = true;
            findCount++;
        }

        void ResetAllPiecesToUncheck()
        {
            foreach (var piece in piecePool.UsingList)
                piece.pieceChecked = false;
        }

        /// <summary>
        /// winNum 0 is a black win, 1 a white win and -1 a draw. A win by the AI's colour shows the
        /// lose sprite; otherwise the winner's label from name1 or name2 is shown.
        /// </summary>
        public void GameOver(int winNum)
        {
            gameState.EnterToNextState();
            Debug.Log("GameOver! " + winNum + " " + gameType);
            if (winNum == 0)//黑色胜利  
            {
                if (gameType == GameType.PlayerVsAI_AIFirst)
                {
                    DisplayOtherResult(lose);
                }
                else
                {
                    DisplayWinResult(name1.text);
                }
            }
            else if (winNum == 1)//白色胜利  
            {
                if (gameType == GameType.PlayerVsAI_PlayerFirst)
                {
                    DisplayOtherResult(lose);
                }
                else
                {
                    DisplayWinResult(name2.text);
                }
            }
            else if (winNum == -1)//和棋  
            {
                DisplayOtherResult(draw);
            }
        }

        /// <summary>
        /// Rounds to the nearest whole number of cells, so positions slightly off a grid point
        /// still map to it.
        /// </summary>
        public int GetXIndexFromPos(Vector3 pos)
        {
            return Mathf.RoundToInt(pos.x / Const.WIDTH);
        }
        public int GetYIndexFromPos(Vector3 pos)
        {
            return Mathf.RoundToInt(pos.y / Const.WIDTH);
        }
        /// <summary>
        /// Game indices are centred on 0. Adding 9 turns them into 0-based array indices, and the
        /// axes swap. Example: game (2, -3) becomes AI (6, 11), and ConvertAIIndexToGameIndex turns
        /// (6, 11) back into (2, -3).
        /// </summary>
        public AI.Point ConvertGameIndexToAIIndex(AI.Point gameIndex)
        {
            return new AI.Point(gameIndex.Y + 9, gameIndex.X + 9);
        }
        public AI.Point ConvertAIIndexToGameIndex(AI.Point AIIndex)
        {
            return new AI.Point(AIIndex.Y - 9, AIIndex.X - 9);
        }
        #endregion
    }
}
