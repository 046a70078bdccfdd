/*
 * Runs the head-picture screen. It shows the current head, player name, level, rank badge and
 * coins. It then builds a scrollable picker from GameManager's headPicDataList in rows of six.
 * Each row's SkinGroupUI reports selections to OnSelectedHead, which scrolls to the row and
 * previews the head, and clicks to OnClickHead, which equips an owned head. OnDisable destroys the
 * rows, so each OnEnable rebuilds them from current data.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

namespace Snaker
{
    public class HeadUIManager : MonoBehaviour
    {
        public Image outCircle;
        public Image insideCircle;
        public Image headImg;
        public GameObject notGetObj;
        public Image rankImg;
        public Image rankBgImg;
        public Text nameTxt;
        public Text levelTxt;
        public Text coinNumTxt;

        public GameObject headGroupPrefab;         //头像组预制
        public GameObject upArrowObj;              //往上滑箭头
        public GameObject downArrowObj;            //往下滑箭头
        public ScrollRect scrollRect;       //背包盒子切换滑动

        /// <summary>
        /// Heads per row; CreateHeadPictures, the content height and maxGroup in OnSelectedHead all
        /// divide by it.
        /// </summary>
        private int rowCount = 6;                   //每行显示6个物品
        /// <summary>
        /// Holds the first head previewed, then whichever head OnClickHead last equipped; that head
        /// gets SelectHead(false) when another is equipped.
        /// </summary>
        private SnakerSkin currentSelected;        //当前选中物品

        void OnEnable()
        {
            HeadPictureData headData = GameData.GetHead(GameData.CurrentHead);
            ShowHead(headData);

            nameTxt.text = GameData.PlayerName;
            int level = GameData.GetLevelByExperience(GameData.Experience);
            // Badge tier by level: below 25, 25-49, 50-74, then 75 and up. Level 60 picks
            // rankSprites[2] and rankBgColor[2], so both arrays need four entries.
            if (level < 25)
            {
                rankImg.sprite = Singleton<GameManager>.Instance.rankSprites[0];
                rankBgImg.color = Singleton<GameManager>.Instance.rankBgColor[0];
            }
            else if (level < 50)
            {
                rankImg.sprite = Singleton<GameManager>.Instance.rankSprites[1];
                rankBgImg.color = Singleton<GameManager>.Instance.rankBgColor[1];
            }
            else if (level < 75)
            {
                rankImg.sprite = Singleton<GameManager>.Instance.rankSprites[2];
                rankBgImg.color = Singleton<GameManager>.Instance.rankBgColor[2];
            }
            else
            {
                rankImg.sprite = Singleton<GameManager>.Instance.rankSprites[3];
                rankBgImg.color = Singleton<GameManager>.Instance.rankBgColor[3];
            }
            // Resizes the image to the new badge sprite's own pixel size.
            rankImg.SetNativeSize();
            levelTxt.text = level.ToString();
            coinNumTxt.text = GameData.GameCoin.ToString();

            CreateHeadPictures();
        }

        private void ShowHead(HeadPictureData headData)
        {
            outCircle.color = headData.outCircleColor;
            insideCircle.color = headData.insideCircleColor;
            headImg.sprite = headData.headSprite;
            headImg.SetNativeSize();

            // notGetObj marks heads the player does not own yet.
            if (GameData.CheckHeadIsOwner(headData.id))
            {
                MaterialManager.SetNormalMat(headImg);
                notGetObj.SetActive(false);
            }
            else
            {
                MaterialManager.SetNormalMat(headImg);
                notGetObj.SetActive(true);
            }
        }

        /// <summary>
        /// 创建头像组
        /// </summary>
        private void CreateHeadPictures()
        {
            int indexInGroup = 0;
            int group = 0;
            
            List<HeadPictureData> headList = new List<HeadPictureData>();
            // Walks the list by flat index group * rowCount + indexInGroup. Each pass adds one
            // head, and a row is created when it holds six heads or reaches the list's last item.
            while(group * rowCount + indexInGroup < Singleton<GameManager>.Instance.headPicDataList.Count)
            {
                indexInGroup++;//当前组的第几个物品
                
                headList.Add(Singleton<GameManager>.Instance.headPicDataList[group * rowCount + indexInGroup - 1]);

                // The end-of-list test comes first, so the last row is made here even when it is
                // full; group++ then pushes the index past Count and ends the loop. With 14 heads,
                // rows hold 6, 6 and 2 and are numbered 1 to 3.
                if(group * rowCount + indexInGroup == Singleton<GameManager>.Instance.headPicDataList.Count)
                {
                    group++;
                    
                    GameObject groupObj = GameObject.Instantiate(headGroupPrefab);
                    groupObj.transform.SetParent(scrollRect.content);
                    groupObj.transform.localPosition = Vector3.zero;
                    groupObj.transform.localScale = Vector3.one;
                    SkinGroupUI skinGroup = groupObj.GetComponent<SkinGroupUI>();
                    skinGroup.Init(group, headList, OnSelectedHead, OnClickHead);

                }
                else if(indexInGroup == rowCount)
                {
                    //每达到一行，创建一行对象
                    group++;
                    GameObject groupObj = GameObject.Instantiate(headGroupPrefab);
                    groupObj.transform.SetParent(scrollRect.content);
                    groupObj.transform.localPosition = Vector3.zero;
                    groupObj.transform.localScale = Vector3.one;
                    SkinGroupUI skinGroup = groupObj.GetComponent<SkinGroupUI>();
                    skinGroup.Init(group, headList, OnSelectedHead, OnClickHead);

                    indexInGroup = 0;
                    // headList is reused and cleared only after a full row has been passed to
                    // Init.
                    headList.Clear();
                }
            }

            //更新滑动的大小
            scrollRect.content.sizeDelta = new Vector2(scrollRect.content.sizeDelta.x, (100 + 240 * Mathf.CeilToInt((float)Singleton<GameManager>.Instance.headPicDataList.Count/ rowCount)));
        }

        /// <summary>
        /// 选中的时候显示头像数据
        /// </summary>
        /// <param name="ss"></param>
        public void OnSelectedHead(SnakerSkin ss)
        {
            // Row 1 snaps to the top and row maxGroup to the bottom. Other rows set content y to
            // 240 per row past the second, so row 3 sits at 240.
            int maxGroup = Mathf.CeilToInt((float)Singleton<GameManager>.Instance.headPicDataList.Count / rowCount);

            if (ss.skinGroup.group == 1)//第一行
            {
                scrollRect.verticalNormalizedPosition = 1;
                upArrowObj.SetActive(false);
                downArrowObj.SetActive(true);
            }
            else if (ss.skinGroup.group == maxGroup)//最后一行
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

            //头像显示
            ShowHead(ss.headData);

            // Only the first selection is recorded here; later, currentSelected changes only when
            // OnClickHead equips a head.
            if (currentSelected == null)
            {
                currentSelected = ss;
            }
        }

        /// <summary>
        /// 点击头像时的处理
        /// </summary>
        public void OnClickHead(SnakerSkin selected)
        {
            //如果已使用或未获得，则不作改变
            if (GameData.CurrentHead == selected.headData.id)
            {
                return;
            }

            if (!GameData.CheckHeadIsOwner(selected.headData.id))
            {
                return;
            }

            //使用物品
            GameData.CurrentHead = selected.headData.id;
            // Clears the mark on the previously equipped head before marking the new one.
            if (currentSelected != null)
            {
                currentSelected.SelectHead(false);
            }
            selected.SelectHead(true);
            currentSelected = selected;

            Singleton<AudioManager>.Instance.PlayOK();

        }

        void OnDisable()
        {
            SkinGroupUI[] groupUIs = scrollRect.content.GetComponentsInChildren<SkinGroupUI>(true);
            foreach (SkinGroupUI item in groupUIs)
            {
                // Inactive rows are included. DestroyImmediate removes them at once rather than at
                // frame end, so the next OnEnable starts from empty content.
                DestroyImmediate(item.gameObject);
            }
        }
    }
}
