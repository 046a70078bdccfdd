/*
 * Builds the skin-selection screen. On enable it shows the equipped skin, the player's name,
 * level, rank and coins, then fills the scroll view with rows of skin cells from the sorted skin
 * list. Each cell reports back through two callbacks. OnSelectedSnaker scrolls to the cell's row,
 * toggles the arrows and previews the skin. OnClickSnaker equips an owned skin or runs the buy
 * dialog. currentSelected holds the equipped cell so it can be redrawn when another skin is
 * equipped. OnDisable destroys the rows, so the next enable rebuilds them from current data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Snaker
{
    public class SkinUIManager : MonoBehaviour
    {
        public Image outCircle;
        public Image insideCircle;

        public Image headImg;
        public Image faceImg;
        public Image neckImg;
        public Image bodyImg;

        public Image rankImg;
        public Image rankBgImg;

        public Text nameTxt;
        public Text levelTxt;
        public Text coinNumTxt;

        public GameObject snakerGroupPrefab;

        public GameObject upArrowObj;
        public GameObject downArrowObj;

        public ScrollRect scrollRect;

        /// <summary>
        /// Set by OnSelectedSnaker only while it is still null, and replaced by OnClickSnaker on
        /// each equip so the old cell can be redrawn.
        /// </summary>
        private SnakerSkin currentSelected;

        /// <summary>
        /// Also the divisor for the number of rows: both the content height and the last group
        /// number use ceil(count / rowCount).
        /// </summary>
        int rowCount = 6;   // 一行显示的个数

        private void OnEnable()
        {
            HeadPictureData hp = GameData.GetHead(GameData.CurrentHead);
            SetSnakerExterior(GameData.GetSnaker(GameData.CurrentSnaker));

            nameTxt.text = GameData.PlayerName;
            // The level picks one of four rank sprite and background color pairs. Below 25 uses
            // index 0, 25–49 index 1, 50–74 index 2, and 75 and above index 3. For example, level
            // 60 takes index 2. Both GameManager arrays need at least four entries.
            int lvl = GameData.GetLevelByExperience(GameData.Experience);
            if (lvl < 25)
            {
                rankImg.sprite = GameManager.Instance.rankSprites[0];
                rankBgImg.color = GameManager.Instance.rankBgColor[0];
            }
            else if (lvl < 50)
            {
                rankImg.sprite = GameManager.Instance.rankSprites[1];
                rankBgImg.color = GameManager.Instance.rankBgColor[1];
            }
            else if (lvl < 75)
            {
                rankImg.sprite = GameManager.Instance.rankSprites[2];
                rankBgImg.color = GameManager.Instance.rankBgColor[2];
            }
            else
            {
                rankImg.sprite = GameManager.Instance.rankSprites[3];
                rankBgImg.color = GameManager.Instance.rankBgColor[3];
            }
            rankImg.SetNativeSize();

            levelTxt.text = lvl.ToString();
            coinNumTxt.text = GameData.GameCoin.ToString();

            // Runs after the header is filled. Cells for the equipped skin then schedule their own
            // selection.
            CreateSnakers();
        }

        private void ShowHead(HeadPictureData headData)
        {
            outCircle.color = headData.outCircleColor;
            insideCircle.color = headData.insideCircleColor;

            headImg.sprite = headData.headSprite;
            headImg.SetNativeSize();
        }

        /// <summary>
        /// Draws a preview from three layered images. A skin without a head sprite reuses body2
        /// tinted with bodyColor2 as the head, with its face sprite on top if it has one. A skin
        /// with a neck sprite shows the neck plus body1. Otherwise body1 serves as the neck and
        /// body2 as the body. Neck and body are tinted only when addColor is set.
        /// </summary>
        private void SetSnakerExterior(SnakerData se)
        {
            // Colors are reset to white first so a tint left from the previously previewed skin
            // does not carry over when this skin has addColor off.
            headImg.color = Color.white;
            neckImg.color = Color.white;
            bodyImg.color = Color.white;
            if (se.headSprite == null)
            {
                headImg.sprite = se.body2;
                headImg.SetNativeSize();
                headImg.color = se.bodyColor2;

                if (se.faceSprite != null)
                {
                    faceImg.sprite = se.faceSprite;
                    faceImg.SetNativeSize();
                    faceImg.enabled = true;
                }
                else
                {
                    faceImg.enabled = false;
                }
            }
            else
            {
                headImg.sprite = se.headSprite;
                headImg.SetNativeSize();
                faceImg.enabled = false;
            }
            if (se.neckSprite == null)
            {
                neckImg.sprite = se.body1;
                neckImg.SetNativeSize();
                if (se.addColor)
                {
                    neckImg.color = se.bodyColor1;
                }
                bodyImg.sprite = se.body2;
                bodyImg.SetNativeSize();
                if (se.addColor)
                {
                    bodyImg.color = se.bodyColor2;
                }
            }
            else
            {
                neckImg.sprite = se.neckSprite;
                neckImg.SetNativeSize();
                bodyImg.sprite = se.body1;
                bodyImg.SetNativeSize();
                if (se.addColor)
                {
                    bodyImg.color = se.bodyColor1;
                }
            }
            // Per-skin offsets line up sprites of different sizes; z is fixed at 0.
            headImg.transform.localPosition = new Vector3(se.headOffset.x, se.headOffset.y, 0);
            neckImg.transform.localPosition = new Vector3(se.neckOffset.x, se.neckOffset.y, 0);
            bodyImg.transform.localPosition = new Vector3(se.bodyOffset.x, se.bodyOffset.y, 0);
        }

        /// <summary>
        /// Splits the sorted list into rows of rowCount cells, one group prefab per row, numbered
        /// from 1. With 14 skins, indices 0–5 form row 1 when step reaches 6, and 6–11 form row 2.
        /// Indices 12–13 form row 3 once the index count reaches 14. An empty list creates no rows.
        /// </summary>
        private void CreateSnakers()
        {
            int step = 0;
            int row = 0;
            List<SnakerData> rowList = new List<SnakerData>();

            List<SnakerData> snakerList = GameData.GetSortSnakerList(GameManager.Instance.snakerDataList);
            while (row * rowCount + step < snakerList.Count)
            {
                step++;
                rowList.Add(snakerList[row * rowCount + step - 1]);

                // The last-item check comes before the full-row check so a short final row is
                // still emitted. When the count is a multiple of six, this branch emits the last
                // full row. step and rowList are not reset there, but the loop ends right after.
                if (row * rowCount + step == snakerList.Count)
                {
                    row++;
                    GameObject groupObj = Instantiate(snakerGroupPrefab);
                    // SetParent keeps the world position by default, so the local position and
                    // scale are reset afterwards.
                    groupObj.transform.SetParent(scrollRect.content);
                    groupObj.transform.localPosition = Vector3.zero;
                    groupObj.transform.localScale = Vector3.one;
                    SkinGroupUI skinGroup = groupObj.GetComponent<SkinGroupUI>();
                    // row was incremented before this call, so groups get 1-based numbers,
                    // matching the group == 1 test in OnSelectedSnaker.
                    skinGroup.Init(row, rowList, OnSelectedSnaker, OnClickSnaker);
                }
                else if (step == rowCount)
                {
                    row++;
                    GameObject groupObj = Instantiate(snakerGroupPrefab);
                    groupObj.transform.SetParent(scrollRect.content);
                    groupObj.transform.localPosition = Vector3.zero;
                    groupObj.transform.localScale = Vector3.one;
                    SkinGroupUI skinGroup = groupObj.GetComponent<SkinGroupUI>();
                    skinGroup.Init(row, rowList, OnSelectedSnaker, OnClickSnaker);
                    step = 0;
                    rowList.Clear();
                }
            }

            // Height is 100 plus 240 per row. For 14 skins, ceil(14/6) = 3 rows give 100 + 720 =
            // 820, and no skins give 100. The 240 matches the per-row step OnSelectedSnaker uses
            // when scrolling.
            scrollRect.content.sizeDelta = new Vector2(scrollRect.content.sizeDelta.x, 100 + 240 * Mathf.CeilToInt((float)snakerList.Count / rowCount));
        }

        /// <summary>
        /// Called when a cell is selected. The first group scrolls to the top and hides the up
        /// arrow; the last group scrolls to the bottom and hides the down arrow. Any other group
        /// sets the content y to 240 × (group − 2), so group 3 gives 240, and both arrows are
        /// shown.
        /// </summary>
        public void OnSelectedSnaker(SnakerSkin ss)
        {
            // Uses the unsorted data list's count, while group numbers come from the sorted list
            // built in CreateSnakers. The last group matches only when both lists hold the same
            // number of skins.
            int maxGroup = Mathf.CeilToInt((float)GameManager.Instance.snakerDataList.Count / rowCount);
            if (ss.skinGroup.group == 1)
            {
                scrollRect.verticalNormalizedPosition = 1;
                upArrowObj.SetActive(false);
                downArrowObj.SetActive(true);
            }
            else if (ss.skinGroup.group == maxGroup)
            {
                scrollRect.verticalNormalizedPosition = 0;
                upArrowObj.SetActive(true);
                downArrowObj.SetActive(false);
            }
            else
            {
                scrollRect.content.localPosition = new Vector3(scrollRect.content.localPosition.x, 240 * (ss.skinGroup.group - 2), scrollRect.content.localPosition.z);
                upArrowObj.SetActive(true);
                downArrowObj.SetActive(true);
            }

            // Only the first selection is recorded here; later changes of the equipped cell happen
            // in OnClickSnaker.
            if (currentSelected == null)
            {
                currentSelected = ss;
            }

            // Selecting only previews the skin; nothing is equipped or bought until OnClickSnaker.
            SetSnakerExterior(ss.snakerData);
        }

        /// <summary>
        /// Clicking the equipped skin does nothing, not even the sound. An unowned skin opens a
        /// confirm box priced by qualityPrice indexed by quality; an owned one is equipped at once.
        /// </summary>
        public void OnClickSnaker(SnakerSkin selected)
        {
            if (GameData.CurrentSnaker == selected.snakerData.id)
            {
                return;
            }

            if (!GameData.CheckSnakerIsOwner(selected.snakerData.id))
            {
                MessageBox.OpenMessageBox(transform.parent.parent,
                    string.Format("确定花费{0}金币购买{1}皮肤吗？", 
                        string.Format("<color=#FF5C38FF>{0}</color>", GameData.qualityPrice[selected.snakerData.quality].ToString()),
                        string.Format("<color=#9AC730FF>{0}</color>", selected.snakerData.name)), 
                        MessageBox.ButtonStyle.OKCancel, 
                        () =>
                {
                    // Funds are checked only when OK is pressed, not when the box opens.
                    if (GameData.GameCoin < GameData.qualityPrice[selected.snakerData.quality])
                    {
                        MessageBox.OpenMessageBox(transform.parent.parent, 
                            "金币不足，是否前往金币商店？", 
                            MessageBox.ButtonStyle.OKCancel, 
                            () =>
                            {
                                // Invoke looks the method up by name, so renaming LoadShop breaks
                                // this call without a compile error.
                                Invoke("LoadShop", 0.2f);
                            },
                            null,
                            new Vector3(269f, 33f, 0f));
                    }
                    else
                    {
                        // After paying and adding the skin, the recursive call finds it owned and
                        // takes the equip branch, which also plays the sound. The coin label is
                        // refreshed after that.
                        GameData.GameCoin -= GameData.qualityPrice[selected.snakerData.quality];
                        GameData.AddSnaker(selected.snakerData.id);
                        OnClickSnaker(selected);
                        coinNumTxt.text = GameData.GameCoin.ToString();
                    }
                },
                null,
                new Vector3(269f, 33f, 0f));
            }
            else
            {
                GameData.CurrentSnaker = selected.snakerData.id;
                // The previously equipped cell is redrawn so its status label drops the equipped
                // mark now that CurrentSnaker has changed. The new cell's redraw marks it as
                // equipped and schedules its selection.
                if (currentSelected != null)
                {
                    currentSelected.SetSnakerInSkin(currentSelected.snakerData);
                }
                selected.SetSnakerInSkin(selected.snakerData);
                currentSelected = selected;
            }
            // For an unowned skin this plays as the buy box opens, before any choice is made.
            AudioManager.Instance.PlayOK();
        }

        private void LoadShop()
        {
            GameManager.Instance.menuUIManager.LoadShop();
        }

        private void OnDisable()
        {
            // Rows are destroyed on disable, inactive ones included, because OnEnable builds a
            // fresh set every time. DestroyImmediate removes them at once rather than at the end
            // of the frame.
            SkinGroupUI[] skinGroups = scrollRect.content.GetComponentsInChildren<SkinGroupUI>(true);
            foreach (SkinGroupUI skinGroup in skinGroups)
            {
                DestroyImmediate(skinGroup.gameObject);
            }
        }
    }
}
