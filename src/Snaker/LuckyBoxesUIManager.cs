/*
 * Lists the player's lucky boxes in a scroll view, five per row, and opens the lucky-draw panel
 * when a box is clicked. CreateBoxes adds the rows one at a time and allows opening again when it
 * is done. OnClickBox blocks further clicks. WaitForCloseLuckDraw then waits for the draw panel to
 * close and clears the rows. It either rebuilds them from GameData.BoxCount or returns to the main
 * menu when no boxes remain.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using JoyDinosaur;

namespace Snaker
{
    /// <summary>
    /// 幸运盒子界面管理
    /// </summary>
    public class LuckyBoxesUIManager : MonoBehaviour
    {
        public ScrollRect scrollRect;
        public GameObject boxGroupPrefab;
        public GameObject luckDrawObj;
        public GameObject upArrowObj;
        public GameObject downArrowObj;
        public GameObject upBarObj;

        /// <summary>
        /// Cleared by OnClickBox and set again only when CreateBoxes finishes, so no box opens
        /// while a draw is showing or rows are being rebuilt.
        /// </summary>
        private bool canOpen = true;

        void OnEnable()
        {
            StartCoroutine(CreateBoxes());
        }

        IEnumerator CreateBoxes()
        {
            int countInGroup = 0;
            int group = 0;

            // Rows are cut from GameData.BoxCount five at a time: 12 boxes give rows of 5, 5 and
            // 2, numbered 1 to 3. Each Init gets its row's box count, and zero boxes create no
            // rows.
            while (group * 5 + countInGroup < GameData.BoxCount)
            {
                countInGroup++;//当前组的第几个物品
                if (group * 5 + countInGroup == GameData.BoxCount)
                {
                    group++;

                    GameObject gob = GameObject.Instantiate(boxGroupPrefab);
                    gob.transform.SetParent(scrollRect.content);
                    gob.transform.localPosition = Vector3.zero;
                    gob.transform.localScale = Vector3.one;

                    BoxGroupUI bgu = gob.GetComponent<BoxGroupUI>();
                    bgu.Init(group, countInGroup, OnSelectScrollObject, OnClickBox);

                    // Each row appears 0.05 s after the previous one.
                    yield return new WaitForSeconds(0.05f);
                }
                else if (countInGroup == 5)
                {
                    //每达到一行，创建一行对象
                    group++;
                    GameObject gob = GameObject.Instantiate(boxGroupPrefab);
                    gob.transform.SetParent(scrollRect.content);
                    gob.transform.localPosition = Vector3.zero;
                    gob.transform.localScale = Vector3.one;

                    BoxGroupUI bgu = gob.GetComponent<BoxGroupUI>();
                    bgu.Init(group, countInGroup, OnSelectScrollObject, OnClickBox);
                    yield return new WaitForSeconds(0.05f);

                    countInGroup = 0;
                }
            }

            canOpen = true;
        }

        /// <summary>
        /// 选中箱子时滚动到所在行
        /// </summary>
        /// <param name="bu"></param>
        public void OnSelectScrollObject(BoxUI bu)
        {
            int maxGroup = Mathf.CeilToInt(GameData.BoxCount / 5f);

            if (bu.bgu.group == 1)//第一行
            {
                scrollRect.verticalNormalizedPosition = 1;
                upArrowObj.SetActive(false);
                // The down arrow shows only when a second row exists.
                downArrowObj.SetActive(maxGroup > 1);
                upBarObj.SetActive(false);
            }
            else if (bu.bgu.group == maxGroup)//最后一行
            {
                scrollRect.verticalNormalizedPosition = 0;
                upArrowObj.SetActive(true);
                downArrowObj.SetActive(false);
                upBarObj.SetActive(false);
            }
            else
            {
                // Middle rows set content y to 138 plus 310.6 per row past the second, so row 3
                // gives 448.6.
                scrollRect.content.localPosition = new Vector3(scrollRect.content.localPosition.x, 138f + 310.6f * (bu.bgu.group - 2), scrollRect.content.localPosition.z);
                upArrowObj.SetActive(true);
                downArrowObj.SetActive(true);
                upBarObj.SetActive(true);
            }

        }


        public void OnClickBox(BoxUI bu)
        {
            if (!canOpen) return;
            canOpen = false;
            Singleton<GameManager>.Instance.menuUIManager.SendMessage("AddUIGroup", "LuckyDraw");
            StartCoroutine("WaitForCloseLuckDraw");
            Singleton<AudioManager>.Instance.PlayOK();
        }

        IEnumerator WaitForCloseLuckDraw()
        {
            // Checks once per frame until the draw panel's object goes inactive.
            while (luckDrawObj.activeSelf)
            {
                yield return 0;
            }

            Singleton<GameManager>.Instance.menuUIManager.SendMessage("HideUIGroup", "LuckyDraw");

            // Without the include-inactive flag, only active rows are found and destroyed here.
            BoxGroupUI[] objs = scrollRect.content.GetComponentsInChildren<BoxGroupUI>();
            foreach (var item in objs)
            {
                DestroyImmediate(item.gameObject);
            }

            yield return new WaitForEndOfFrame();

            if (GameData.BoxCount > 0)
            {
                StartCoroutine(CreateBoxes());
            }
            else
            {
                Singleton<GameManager>.Instance.menuUIManager.LoadMainMenu();
            }
        }

        void OnDisable()
        {
            // Inactive rows are included too, so re-enabling rebuilds the list from empty content.
            BoxGroupUI[] objs = scrollRect.content.GetComponentsInChildren<BoxGroupUI>(true);
            foreach (var item in objs)
            {
                DestroyImmediate(item.gameObject);
            }
        }
    }
}
