/*
 * Fills a fixed set of SnakerSkin slots from either a list of snake skins or a list of head
 * pictures. It shows one slot per entry and hides the rest, ignores entries beyond the slot count,
 * and passes itself as the owning group.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Snaker
{
    public class SkinGroupUI : MonoBehaviour
    {
        public SnakerSkin[] ssUI;

        public int group;

        public void Init(int _group, List<SnakerData> snakerDataList, Action<SnakerSkin> onSelect, Action<SnakerSkin> onClick)
        {
            group = _group;
            for (int i = 0; i < ssUI.Length; i++)
            {
                // With 2 entries and 4 slots, slots 0–1 are shown and initialised, while 2–3 are
                // hidden and keep their previous data.
                ssUI[i].gameObject.SetActive(i < snakerDataList.Count);
                if (i < snakerDataList.Count)
                {
                    ssUI[i].InitSnakerInSkin(this, snakerDataList[i], onSelect, onClick);
                }
            }
        }

        public void Init(int _group, List<HeadPictureData> headDataList, Action<SnakerSkin> onSelect, Action<SnakerSkin> onClick)
        {
            group = _group;
            for (int i = 0; i < ssUI.Length; i++)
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
