/*
 * Fills one row of skin slots with either role data or head picture data, and tags the row with
 * its group number.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CrossyRoad
{
    public class SkinGroupUI : MonoBehaviour
    {
        public SkinItemUI[] ssUI;
        public int group;
        public void Init(int _group, List<RoleData> roleDataList, System.Action<SkinItemUI> onSelect, System.Action<SkinItemUI> onClick)
        {
            group = _group;
            // Slots past the list length are hidden and keep their old data. For example, 4 slots
            // with 3 roles shows slots 0 to 2 and hides slot 3. List entries past the slot count
            // are ignored.
            for (int i = 0; i < ssUI.Length; ++i) {
                ssUI[i].gameObject.SetActive(i < roleDataList.Count);
                if (i < roleDataList.Count) {
                    ssUI[i].InitRoleInSkin(this, roleDataList[i], onSelect, onClick);
                }
            }
        }

        public void Init(int _group, List<HeadPictureData> headDataList, System.Action<SkinItemUI> onSelect, System.Action<SkinItemUI> onClick)
        {
            group = _group;
            for (int i = 0; i < ssUI.Length; ++i)
            {
                ssUI[i].gameObject.SetActive(i < headDataList.Count);
                if (i < headDataList.Count)
                {
                    ssUI[i].InitHeadInSkin(this, headDataList[i], onSelect, onClick);
                }
            }
        }
    }
}
