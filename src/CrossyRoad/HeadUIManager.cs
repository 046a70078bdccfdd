/*
 * Drives the head-picture screen. OnEnable shows the current head, name, level, a rank tier chosen
 * from the level, and the owned/total head count. It then builds rows of up to six heads as
 * SkinGroupUI objects in the scroll content. Selecting a head scrolls its row into view, sets the
 * arrows and previews it. Clicking an owned head that is not current makes it current, moves the
 * highlight, refreshes PlayerDataUI and plays a sound. OnDisable destroys the rows so the next
 * enable builds them again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CrossyRoad
{
    public class HeadUIManager : MonoBehaviour
    {

        public Image              outCircle;
        public Image              insideCircle;
        public Image              headImg;
        public GameObject         notGetObj;
        public Image              rankImg;
        public Image              rankBgImg;
        public Text               nameTxt;
        public Text               levelTxt;
        public Text               headNumTxt;
        public GameObject         headGroupPrefab;

        public GameObject         upArrowObj;
        public GameObject         downArrowObj;
        public ScrollRect         scrollRect;

        private SkinItemUI        currentSelected;
        private int               rowCount = 6;

        void OnEnable()
        {
            HeadPictureData headData = GameData.GetHead(GameData.CurrentHead);
            ShowHead(headData);
            nameTxt.text = GameData.PlayerName;
            int level = GameData.GetLevelByExperience(GameData.Experience);
            // Rank tiers by level: below 25 uses index 0, 25–49 index 1, 50–74 index 2, and 75 or
            // more index 3. For example, level 60 uses index 2.
            if (level < 25)
            {
                rankImg.sprite = GameManager.Instance.rankSprites[0];
                rankBgImg.color = GameManager.Instance.rankBgColor[0];
            }
            else if (level < 50)
            {
                rankImg.sprite = GameManager.Instance.rankSprites[1];
                rankBgImg.color = GameManager.Instance.rankBgColor[1];
            }
            else if (level < 75)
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
            levelTxt.text = level.ToString();
            // Shows the owned count in one colour and "/total" in another, for example "3/20".
            headNumTxt.text = string.Format("<color=#3DBFC2FF>{0}</color>" + 
                "<color=#FF5C38FF>/{1}</color>", GameData.GetHeadOwnerCount(), GameManager.Instance.headPicDataList.Count);
            CreateHeadPictures();
        }

        void ShowHead(HeadPictureData headData)
        {
            outCircle.color = headData.outCircleColor;
            insideCircle.color = headData.insideCircleColor;
            headImg.sprite = headData.headSprite;
            headImg.SetNativeSize();
            // A head the player does not own shows in gray with the not-got overlay. ShowHead is
            // used both for the current head and for previews.
            if (GameData.CheckHeadIsOwner(headData.id))
            {
                MaterialManager.SetNormalMat(headImg);
                notGetObj.SetActive(false);
            }
            else
            {
                MaterialManager.SetGrayMat(headImg);
                notGetObj.SetActive(true);
            }
        }

        void CreateHeadPictures()
        {
            int currentRow = 0;
            int index = 0;
            var rowDataList = new System.Collections.Generic.List<HeadPictureData>();
            // Walks the head list in order. currentRow*rowCount+index is the count of heads taken
            // so far, and index is the position within the row being filled.
            while ((currentRow) * rowCount + index < GameManager.Instance.headPicDataList.Count)
            {
                index++;
                rowDataList.Add(GameManager.Instance.headPicDataList[(currentRow) * rowCount + index - 1]);
                // The last head closes the final row, whether full or partial. With 14 heads, rows
                // are closed at 6 and 12, and this branch closes a row of 2 at 14, giving three
                // rows.
                if ((currentRow) * rowCount + index == GameManager.Instance.headPicDataList.Count)
                {
                    currentRow++;
                    var headGroup = Instantiate(headGroupPrefab);
                    headGroup.transform.SetParent(scrollRect.content);
                    headGroup.transform.localPosition = Vector3.zero;
                    headGroup.transform.localScale = Vector3.one;
                    var groupUI = headGroup.GetComponent<SkinGroupUI>();
                    // currentRow is incremented first, so groups are numbered from 1;
                    // OnSelectedHead relies on this.
                    groupUI.Init(currentRow, rowDataList, OnSelectedHead, OnClickHead);
                }
                else if (index == rowCount)
                {
                    currentRow++;
                    var headGroup = Instantiate(headGroupPrefab);
                    headGroup.transform.SetParent(scrollRect.content);
                    headGroup.transform.localPosition = Vector3.zero;
                    headGroup.transform.localScale = Vector3.one;
                    var groupUI = headGroup.GetComponent<SkinGroupUI>();
                    groupUI.Init(currentRow, rowDataList, OnSelectedHead, OnClickHead);
                    // Resets the per-row position and empties the list before filling the next
                    // row.
                    index = 0;
                    rowDataList.Clear();
                }
            }
            // Content height is 200 plus 236 per row. For 14 heads that is 200 + 236*3 = 908.
            scrollRect.content.sizeDelta = new Vector2(scrollRect.content.sizeDelta.x, 200 + 236 * Mathf.CeilToInt((float)GameManager.Instance.headPicDataList.Count / rowCount));
        }

        public void OnSelectedHead(SkinItemUI item)
        {
            int rowNum = Mathf.CeilToInt((float)GameManager.Instance.headPicDataList.Count / rowCount);
            // The first row scrolls to the top and the last row to the bottom. A middle row sets
            // content y to 236*(group-2), so group 4 gives 472, and shows both arrows.
            if (item.skinGroup.group == 1)
            {
                scrollRect.verticalNormalizedPosition = 1;
                upArrowObj.SetActive(false);
                downArrowObj.SetActive(true);
            }
            else if (item.skinGroup.group == rowNum)
            {
                scrollRect.verticalNormalizedPosition = 0;
                upArrowObj.SetActive(true);
                downArrowObj.SetActive(false);
            }
            else
            {
                scrollRect.content.localPosition = new Vector3(scrollRect.content.localPosition.x, 236 * (item.skinGroup.group - 2), scrollRect.content.localPosition.z);
                upArrowObj.SetActive(true);
                downArrowObj.SetActive(true);
            }
            ShowHead(item.headData);
            // Only fills currentSelected when it is empty. After that, only OnClickHead changes
            // it.
            if (currentSelected == null)
            {
                currentSelected = item;
            }
        }

        public void OnClickHead(SkinItemUI selected)
        {
            // Clicks on the current head or on an unowned head do nothing.
            if (GameData.CurrentHead == selected.headData.id)
            {
                return;
            }
            if (!GameData.CheckHeadIsOwner(selected.headData.id))
            {
                return;
            }
            GameData.CurrentHead = selected.headData.id;
            if (currentSelected != null)
            {
                // Removes the old highlight before setting the new one, so one head stays
                // highlighted.
                currentSelected.SelectHead(false);
            }
            selected.SelectHead(true);
            currentSelected = selected;

            PlayerDataUI.Instance.UpdateHead();
            AudioManager.Instance.PlayOK();
        }

        void OnDisable()
        {
            // Passing true also finds inactive rows. DestroyImmediate removes them at once, so the
            // next OnEnable builds into empty content.
            var skinGroups = scrollRect.content.GetComponentsInChildren<SkinGroupUI>(true);
            foreach (var item in skinGroups)
            {
                DestroyImmediate(item.gameObject);
            }
        }
    }
}
