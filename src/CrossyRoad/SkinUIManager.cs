/*
 * Runs the skin selection screen: each time it is enabled it fills in the player's name, level,
 * rank badge and owned-skin count, then builds the grid of skin groups from GameManager's role
 * list. Each SkinGroupUI is given OnSelectedRole, which switches the 3D preview model, and
 * OnClickRole, which either equips an owned role or opens a purchase confirmation that spends
 * coins through GameData. OnDisable destroys every group, so the next OnEnable rebuilds the grid
 * from the current data.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace CrossyRoad
{
    public class SkinUIManager : MonoBehaviour
    {
        /// <summary>
        /// Preview models indexed by a role's modelIndex; ShowRole leaves at most the matching one
        /// active.
        /// </summary>
        public GameObject[] playerModels;
        public Image rankImg;
        public Image rankBgImg;
        public Text nameTxt;
        public Text levelTxt;
        public Text skinNumTxt;
        public GameObject groupPrefab;
        public GameObject upArrowObj;
        public GameObject downArrowObj;
        public ScrollRect scrollRect;
        /// <summary>
        /// Roles per group; it sets both where CreateRoles splits the list and the scroll content
        /// height.
        /// </summary>
        int rowCount = 6;

        /// <summary>
        /// The item currently shown as equipped; OnClickRole refreshes it when another role is
        /// equipped.
        /// </summary>
        SkinItemUI currentSelected;

        void OnEnable()
        {
            nameTxt.text = GameData.PlayerName;
            // Rank index is 0 below level 25, 1 for 25–49, 2 for 50–74 and 3 from 75 up; for
            // example level 60 uses rankSprites[2] and rankBgColor[2].
            int level = GameData.GetLevelByExperience(GameData.Experience);
            if(level < 25)
            {
                rankImg.sprite = Singleton<GameManager>.Instance.rankSprites[0];
                rankBgImg.color = Singleton<GameManager>.Instance.rankBgColor[0];
            }
            else if(level < 50)
            {
                rankImg.sprite = Singleton<GameManager>.Instance.rankSprites[1];
                rankBgImg.color = Singleton<GameManager>.Instance.rankBgColor[1];
            }
            else if(level < 75)
            {
                rankImg.sprite = Singleton<GameManager>.Instance.rankSprites[2];
                rankBgImg.color = Singleton<GameManager>.Instance.rankBgColor[2];
            }
            else
            {
                rankImg.sprite = Singleton<GameManager>.Instance.rankSprites[3];
                rankBgImg.color = Singleton<GameManager>.Instance.rankBgColor[3];
            }
            rankImg.SetNativeSize();
            levelTxt.text = level.ToString();
            // Shows owned roles over total roles in two colours; the same text is rebuilt after
            // each purchase.
            skinNumTxt.text = string.Format("<color=#3DBFC2FF>{0}</color><color=#FF5C38FF>/{1}</color>", GameData.GetRoleOwnerCount(), Singleton<GameManager>.Instance.roleDataList.Count);
            CreateRoles();
        }
        
        /// <summary>
        /// Walks roleDataList with a group index and a position inside the group, and emits a group
        /// every rowCount roles plus one for the remainder. With 14 roles and rowCount 6, groups 1
        /// and 2 get six roles each and group 3 gets roles 13 and 14; the loop then stops because 3
        /// * 6 + 2 is not below 14.
        /// </summary>
        void CreateRoles()
        {
            int itemIndexInGroup = 0;
            int groupIndex = 0;
            List<RoleData> group = new List<RoleData>();
            while (groupIndex * rowCount + itemIndexInGroup < Singleton<GameManager>.Instance.roleDataList.Count)
            {
                itemIndexInGroup++;
                group.Add(Singleton<GameManager>.Instance.roleDataList[groupIndex * rowCount + itemIndexInGroup - 1]);
                // Reaching the end of the list closes the last group even if it is short; with
                // exactly 12 roles this branch fires on the 12th, and the loop ends without an
                // empty group.
                if (groupIndex * rowCount + itemIndexInGroup == Singleton<GameManager>.Instance.roleDataList.Count)
                {
                    groupIndex++;
                    GameObject groupObj = GameObject.Instantiate(groupPrefab);
                    groupObj.transform.SetParent(scrollRect.content);
                    groupObj.transform.localPosition = Vector3.zero;
                    groupObj.transform.localScale = Vector3.one;
                    SkinGroupUI skinGroup = groupObj.GetComponent<SkinGroupUI>();
                    skinGroup.Init(groupIndex, group, OnSelectedRole, OnClickRole);
                }
                else if (itemIndexInGroup == rowCount)
                {
                    groupIndex++;
                    GameObject groupObj = GameObject.Instantiate(groupPrefab);
                    groupObj.transform.SetParent(scrollRect.content);
                    groupObj.transform.localPosition = Vector3.zero;
                    groupObj.transform.localScale = Vector3.one;
                    SkinGroupUI skinGroup = groupObj.GetComponent<SkinGroupUI>();
                    skinGroup.Init(groupIndex, group, OnSelectedRole, OnClickRole);
                    itemIndexInGroup = 0;
                    group.Clear();
                }
            }
            // Height is 20 plus 300 per group, for example 14 roles give 20 + 300 * 3 = 920; with
            // no roles it is just 20.
            scrollRect.content.sizeDelta = new Vector2(scrollRect.content.sizeDelta.x, 20 + 300 * Mathf.CeilToInt((float)Singleton<GameManager>.Instance.roleDataList.Count / rowCount));
        }

        /// <summary>
        /// Always updates the preview, but only fills currentSelected when nothing has been
        /// recorded yet.
        /// </summary>
        public void OnSelectedRole(SkinItemUI item)
        {
            ShowRole(item);
            if(currentSelected == null)
            {
                currentSelected = item;
            }
        }

        void ShowRole(SkinItemUI item)
        {
            for (int i = 0; i < playerModels.Length; i++)
            {
                playerModels[i].SetActive(i == item.roleData.modelIndex);
            }
        }

        public void OnClickRole(SkinItemUI selected)
        {
            // Clicking the role that is already current does nothing, not even the sound.
            if(GameData.CurrentRole == selected.roleData.id)
            {
                return;
            }
            if (!GameData.CheckRoleIsOwner(selected.roleData.id))
            {
                // Unowned role: asks for confirmation showing the price for its quality; the
                // callback below runs only if the player confirms.
                MessageBox.OpenMessageBox(transform.parent.parent, string.Format("确定花费{0}金币购买{1}皮肤吗？", 
                    string.Format("<color=#FF5C38FF>{0}</color>", GameData.qualityPrice[selected.roleData.quality].ToString()),
                    string.Format("<color=#9AC730FF>{0}</color>", selected.roleData.name)), 2, ()=> {
                        // Without enough coins, offers the coin shop instead and charges nothing.
                        if(GameData.GameCoin < GameData.qualityPrice[selected.roleData.quality])
                        {
                            MessageBox.OpenMessageBox(transform.parent.parent, "金币不足，是否前往金币商店？", 2, ()=> {
                                Invoke("LoadShop", 0.2f);
                            }, null, new Vector3(269,33,0));
                            return;
                        }
                        GameData.GameCoin -= GameData.qualityPrice[selected.roleData.quality];
                        Singleton<PlayerDataUI>.Instance.UpdateCoin();
                        GameData.AddRole(selected.roleData.id);
                        // The role is now owned, so this call takes the equip branch and makes it
                        // current.
                        OnClickRole(selected);
                        skinNumTxt.text = string.Format("<color=#3DBFC2FF>{0}</color><color=#FF5C38FF>/{1}</color>", GameData.GetRoleOwnerCount(), Singleton<GameManager>.Instance.roleDataList.Count);
                }, null, new Vector3(269,33,0));
            }
            else
            {
                // Owned role: makes it current, then redraws the old and new items so each shows
                // its new state.
                GameData.CurrentRole = selected.roleData.id;
                if (currentSelected != null)
                {
                    currentSelected.SetRoleInSkin(currentSelected.roleData);
                }
                selected.SetRoleInSkin(selected.roleData);
                currentSelected = selected;
            }
            Singleton<AudioManager>.Instance.PlayOK();
        }

        void LoadShop()
        {
            Singleton<MenuUIManager>.Instance.LoadShop();
        }

        /// <summary>
        /// Destroys every group, inactive ones included, so the next OnEnable does not add a second
        /// set beside the old one.
        /// </summary>
        void OnDisable()
        {
            SkinGroupUI[] groups = scrollRect.content.GetComponentsInChildren<SkinGroupUI>(true);
            foreach (var g in groups)
            {
                GameObject.DestroyImmediate(g.gameObject);
            }
        }
    }
}
