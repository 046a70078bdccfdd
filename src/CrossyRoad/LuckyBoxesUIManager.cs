/*
 * Lists the player's unopened lucky boxes in a scroll view, in rows of up to five, and reacts to
 * selecting or clicking a box. OnEnable starts CreateBoxes, which adds one BoxGroupUI row per
 * frame step and hands each row the two callbacks below. A click opens the LuckyDraw group through
 * MenuUIManager and starts a coroutine that waits for the draw panel to close. Once it closes,
 * every row is torn down and either rebuilt from the new GameData.BoxCount or, if no boxes are
 * left, the main menu is loaded. The canOpen flag blocks a second click until the rebuild is done.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace CrossyRoad
{
    public class LuckyBoxesUIManager : MonoBehaviour
    {
        public ScrollRect scrollRect;
        public GameObject boxGroupPrefab;
        public GameObject luckDrawObj;
        public GameObject upArrowObj;
        public GameObject downArrowObj;
        public GameObject upBarObj;
        /// <summary>
        /// Cleared by OnClickBox and set again only at the end of CreateBoxes, so a click during a
        /// draw or a rebuild is ignored.
        /// </summary>
        private bool canOpen = true;

        private void OnEnable()
        {
            StartCoroutine(CreateBoxes());
        }

        /// <summary>
        /// Splits GameData.BoxCount into rows of five, with the remainder in the last row. Each row
        /// gets its 1-based row number and its box count. For 7 boxes, index reaches 5 and row 1 is
        /// made with 5. Then index reaches 2 with 5 + 2 == 7, so row 2 is made with 2 and the loop
        /// breaks. With 0 boxes no row is made.
        /// </summary>
        IEnumerator CreateBoxes()
        {
            int group = 0;
            int index = 0;
            while (group * 5 + index < GameData.BoxCount) {
                index++;
                // This check runs before the index == 5 check. A count that is a multiple of five
                // therefore ends on this branch and breaks, and the final full row is not built
                // twice.
                if (group * 5 + index == GameData.BoxCount)
                {
                    group++;
                    GameObject groupObj = Instantiate(boxGroupPrefab);
                    groupObj.transform.SetParent(scrollRect.content);
                    groupObj.transform.localPosition = Vector3.zero;
                    groupObj.transform.localScale = Vector3.one;
                    BoxGroupUI bgui = groupObj.GetComponent<BoxGroupUI>();
                    bgui.Init(group, index, OnSelectScrollObject, OnClickBox);
                    // The short wait spreads row creation over several frames.
                    yield return new WaitForSeconds(0.05f); 
                    break;
                }
                else
                {
                    if (index == 5)
                    {
                        group++;
                        GameObject groupObj = Instantiate(boxGroupPrefab);
                        groupObj.transform.SetParent(scrollRect.content);
                        groupObj.transform.localPosition = Vector3.zero;
                        groupObj.transform.localScale = Vector3.one;
                        BoxGroupUI bgui = groupObj.GetComponent<BoxGroupUI>();
                        bgui.Init(group, index, OnSelectScrollObject, OnClickBox);
                        yield return new WaitForSeconds(0.05f); 
                        // The counter restarts for the next row, while group carries the rows
                        // already built into the group * 5 total.
                        index = 0;
                    }
                }
            }

            canOpen = true;
        }

        /// <summary>
        /// Scrolls so the selected box's row is in view and sets the arrows to match. The first row
        /// pins the view to the top, and the last row (ceil of count / 5) pins it to the bottom.
        /// Any middle row sets the content's y to 138 + 310.6 * (row - 2); row 3, for example,
        /// gives 448.6.
        /// </summary>
        public void OnSelectScrollObject(BoxUI bu)
        {
            int maxGroup = Mathf.CeilToInt(GameData.BoxCount / 5f);

            if (bu.bgu.group == 1)
            {
                scrollRect.verticalNormalizedPosition = 1f;
                upArrowObj.SetActive(false);
                downArrowObj.SetActive(maxGroup > 1);
                upBarObj.SetActive(false);
            }
            else
            {
                if (bu.bgu.group == maxGroup)
                {
                    scrollRect.verticalNormalizedPosition = 0f;
                    upArrowObj.SetActive(true);
                    downArrowObj.SetActive(false);
                    upBarObj.SetActive(false);
                }
                else
                {
                    scrollRect.content.transform.localPosition = new Vector3(scrollRect.content.transform.localPosition.x, 138f + 310.6f * (bu.bgu.group - 2), scrollRect.content.transform.localPosition.z);
                    upArrowObj.SetActive(true);
                    downArrowObj.SetActive(true);
                    upBarObj.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Plays the OK sound only when the click is accepted.
        /// </summary>
        public void OnClickBox(BoxUI bu)
        {
            if (!canOpen) return;

            canOpen = false;
            Singleton<MenuUIManager>.Instance.SendMessage("AddUIGroup", "LuckyDraw");
            StartCoroutine("WaitForCloseLuckDraw");

            Singleton<AudioManager>.Instance.PlayOK();
        }

        /// <summary>
        /// Polls once per frame until luckDrawObj is inactive, then runs its cleanup once and
        /// stops.
        /// </summary>
        IEnumerator WaitForCloseLuckDraw()
        {
            while (true)
            {
                if (!luckDrawObj.activeSelf)
                {
                    Singleton<MenuUIManager>.Instance.SendMessage("HideUIGroup", "LuckyDraw");
                    BoxGroupUI[] bgus = scrollRect.content.GetComponentsInChildren<BoxGroupUI>();
                    foreach (BoxGroupUI bgu in bgus)
                    {
                        // The rows are destroyed at once, before the frame ends, so none of them
                        // is left in the content when CreateBoxes rebuilds it.
                        DestroyImmediate(bgu.gameObject);
                    }
                    yield return new WaitForEndOfFrame();
                    if (GameData.BoxCount > 0)
                    {
                        StartCoroutine(CreateBoxes());
                    }
                    else
                    {
                        Singleton<MenuUIManager>.Instance.LoadMainMenu();
                    }
                    break;
                }
                yield return 0;
            }
        }

        private void OnDisable()
        {
            // Passing true also collects inactive rows, so none is left behind for the next
            // OnEnable.
            BoxGroupUI[] bgus = scrollRect.content.GetComponentsInChildren<BoxGroupUI>(true);
            foreach (BoxGroupUI bgu in bgus)
            {
                DestroyImmediate(bgu.gameObject);
            }
        }
    }
}
