/*
 * Drives the level-select screen, where the player picks a game mode from a row of ModeUI entries
 * and then starts it. With fewer than three entries it switches between the first two directly.
 * With three or more it slides every entry one 580-unit step on each arrow press and wraps the
 * entry at the far end round to the other side. The entry that ends near x = 0 becomes
 * currentModeUI. canChangeMode blocks new slides until every slide coroutine has reported back.
 * CheckSelection then shows that mode's instruction text, and StartGame either loads the game
 * scene or opens a chapter.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Snaker
{
    public class SelectLevelUIManager : MonoBehaviour
    {
        /// <summary>
        /// Either the two switchable entries, or the carousel entries placed at 580-unit spacing,
        /// with the centred one treated as selected.
        /// </summary>
        public ModeUI[] modeUI;

        /// <summary>
        /// Selected entry read by CheckSelection and StartGame; in carousel mode it keeps its old
        /// value until some entry ends within 10 units of the centre.
        /// </summary>
        public ModeUI currentModeUI;
                
        public GameObject instructionObj;
        public Text instructionTxt;

        public UnityEngine.UI.TweenScale instructionTs;
        public UnityEngine.UI.TweenPos caishenTp;

        public GameObject okObj;
        /// <summary>
        /// Both flags start false so the first play of each tween runs from its current state;
        /// every later play rewinds first.
        /// </summary>
        private bool resetCaishen = false;
        private bool resetDialogue = false;

        /// <summary>
        /// Carousel bounds used by ChangeMode: a step landing beyond 1080 or below -1080 (500 past
        /// these) wraps to the opposite border.
        /// </summary>
        private int minX = -580;
        private int maxX = 580;
        private int leftBorder = -1160;
        private int rightBorder = 580 * 2;

        /// <summary>
        /// Cleared while a carousel slide is running so extra presses are ignored rather than
        /// stacking coroutines.
        /// </summary>
        bool canChangeMode = true;

        private void OnEnable()
        {
            // Two-entry layout: the first is selected and the second is dimmed to 0.85; in
            // carousel layout all are dimmed to 0.7 and CheckSelection re-selects whichever sits
            // at the centre.
            if (modeUI.Length < 3)
            {
                modeUI[0].OnSelectMode();
                modeUI[1].OnDisSelectMode(0.85f);
                currentModeUI = modeUI[0];
            }
            else
            {
                foreach (var item in modeUI)
                {
                    item.OnDisSelectMode(0.7f);
                }
            }
            
            CheckSelection();

            if (caishenTp)
            {
                if (resetCaishen)
                {
                    caishenTp.ResetToBeginning();
                }
                caishenTp.Play();
                resetCaishen = true;
            }

            // Re-armed here in case the object was disabled mid-slide, which stops the coroutines
            // before their callbacks can restore it.
            canChangeMode = true;
        }

        void Update()
        {
            // Arrow keys and the horizontal axis act only while the OK button holds focus. A held
            // axis calls the arrow methods every frame, which the canChangeMode gate absorbs in
            // carousel mode.
            if (EventSystem.current.currentSelectedGameObject == okObj)
            {
                if (Input.GetKeyDown(KeyCode.LeftArrow))
                {
                    LeftArrow();
                }
                else if (Input.GetKeyDown(KeyCode.RightArrow))
                {
                    RightArrow();
                }
                else if (Input.GetAxis("Horizontal") < 0)
                {
                    LeftArrow();
                }
                else if (Input.GetAxis("Horizontal") > 0)
                {
                    RightArrow();
                }
            }
        }

        /// <summary>
        /// Shifts entries one step right (+580), bringing the left neighbour to the centre; in
        /// two-entry mode it selects the first entry.
        /// </summary>
        public void LeftArrow()
        {
            if (modeUI.Length >= 3)
            {
                if (!canChangeMode) return;
                canChangeMode = false;
                // A single counter is shared by every callback below, so only the last slide to
                // finish re-enables input and runs CheckSelection.
                int count = 0;
                foreach (var item in modeUI)
                {
                    item.OnDisSelectMode(0.7f);

                    Action action = () =>
                    {
                        count++;
                        if (count == modeUI.Length)
                        {
                            canChangeMode = true;
                            CheckSelection();
                        }
                    };

                    StartCoroutine(ChangeMode(item.transform, 1, action));
                }
            }
            else
            {
                modeUI[0].OnSelectMode();
                modeUI[1].OnDisSelectMode(0.85f);
                currentModeUI = modeUI[0];
                CheckSelection();
            }
        }
        /// <summary>
        /// Mirror of LeftArrow: slides entries one step left (-580), or selects the second entry in
        /// two-entry mode.
        /// </summary>
        public void RightArrow()
        {
            if (modeUI.Length >= 3)
            {
                if (!canChangeMode) return;
                canChangeMode = false;
                int count = 0;
                foreach (var item in modeUI)
                {
                    item.OnDisSelectMode(0.7f);
                    Action action = () =>
                    {
                        count++;
                        if (count == modeUI.Length)
                        {
                            canChangeMode = true;
                            CheckSelection();
                        }
                    };
                    StartCoroutine(ChangeMode(item.transform, -1, action));
                }
            }
            else
            {
                modeUI[0].OnDisSelectMode(0.85f);
                modeUI[1].OnSelectMode();
                currentModeUI = modeUI[1];
                CheckSelection();
            }
        }

        /// <summary>
        /// In carousel mode the centred entry is found by position (|x| &lt; 10), which works
        /// because ChangeMode snaps each entry to its exact target.
        /// </summary>
        private void CheckSelection()
        {
            if (modeUI.Length >= 3)
            {
                foreach (var item in modeUI)
                {
                    float dis = Mathf.Abs(item.transform.localPosition.x);
                    if (dis < 10)
                    {
                        item.OnSelectMode();
                        currentModeUI = item;
                    }
                }
            }

            // Modes not listed hide the instruction panel and clear its text; FFA and SURVIVAL
            // also replay the instruction scale tween, rewinding it after the first time.
            switch (currentModeUI.gameMode)
            {
                default:
                    instructionObj.SetActive(false);
                    instructionTxt.text = string.Empty;
                    break;
                case GameController.GameMode.ENDLESS:
                    instructionObj.SetActive(true);
                    instructionTxt.text = "新手模式：无经验加成。";
                    break;
                case GameController.GameMode.TIME:
                    instructionObj.SetActive(true);
                    instructionTxt.text = "限时竞赛：3分钟内分数最高的玩家获胜。";
                    break;
                case GameController.GameMode.SCORE:
                    instructionObj.SetActive(true);
                    instructionTxt.text = "高分竞赛：先获得800分的玩家获胜。";
                    break;
                case GameController.GameMode.COMPETITION:
                    instructionObj.SetActive(true);
                    instructionTxt.text = "抢球竞赛：先获得5个闪光球的玩家获胜。";
                    break;
                case GameController.GameMode.FFA:
                    instructionObj.SetActive(true);
                    if (resetDialogue)
                    {
                        instructionTs.ResetToBeginning();
                    }
                    instructionTs.Play();
                    resetDialogue = true;
                    instructionTxt.text = "欢乐模式：财神爷会突然出现派送红包，快去抢吧。";
                    break;
                case GameController.GameMode.SURVIVAL:
                    instructionObj.SetActive(true);
                    if (resetDialogue)
                    {
                        instructionTs.ResetToBeginning();
                    }
                    instructionTs.Play();
                    resetDialogue = true;
                    instructionTxt.text = "生存模式：生存模式启动后尽可能快的把身体避开绿色闪光区，3秒后可是会毁坏噢。";
                    break;
            }
        }

        /// <summary>
        /// Slides one entry by direction × 580 over 0.5 s, then snaps it to the exact target and
        /// invokes callBack. Example: direction 1 from x = 580 gives 1160 &gt; 1080, so the entry
        /// restarts at -1160 and slides to -580. Direction -1 from -580 gives -1160 &lt; -1080, so
        /// it slides from 1160 to 580.
        /// </summary>
        IEnumerator ChangeMode(Transform trans,int direction,Action callBack)
        {
            Vector3 oldPos = trans.localPosition;
            float oldX = trans.localPosition.x;
            float newX = trans.localPosition.x + direction * 580;
            if (direction == 1 && newX > maxX + 500)
            {       
                oldX = leftBorder;
                newX = leftBorder + 580;
            }
            else if (direction == -1 && newX < minX - 500)
            {
                oldX = rightBorder;
                newX = rightBorder - 580;
            }
            
            float timer = 0;
            while (timer < 0.5f)
            {
                // Time.deltaTime can overshoot 0.5 s, so the final position is set after the loop
                // rather than by the last Lerp.
                oldPos.x = Mathf.Lerp(oldX, newX, (timer / 0.5f));
                trans.localPosition = oldPos;
                timer += Time.deltaTime;

                yield return null;
            }
            oldPos.x = newX;
            trans.localPosition = oldPos;
            if (callBack != null)
            {
                callBack();
            }
        }

        /// <summary>
        /// A mode of NULL marks a chapter entry, which is opened through the menu manager instead
        /// of loading the "Game" scene.
        /// </summary>
        public void StartGame()
        {
            if (currentModeUI.gameMode != GameController.GameMode.NULL)
            {
                if (GameData.GetStrength() == 0)
                {
                    GameController.gameMode = currentModeUI.gameMode;
                    Singleton<GameManager>.Instance.LoadLevel("Game");
                }
                else
                {
                    GameController.gameMode = currentModeUI.gameMode;
                    Singleton<GameManager>.Instance.LoadLevel("Game");
                }
            }
            else
            {
                Singleton<GameManager>.Instance.menuUIManager.LoadChapter(currentModeUI.gameChapter);
            }
        }

        void LoadShop()
        {
            Singleton<GameManager>.Instance.menuUIManager.LoadShop();
        }

        /// <summary>
        /// Invoke finds the method by the name string "LoadShop", so renaming LoadShop breaks this
        /// 0.2 s delayed call.
        /// </summary>
        void DelayLoadShop()
        {
            Invoke("LoadShop", 0.2f);
        }
    }
}
