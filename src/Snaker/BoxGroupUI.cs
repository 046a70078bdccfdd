/*
 * Lays out one group of box slots: shows the first boxCount slots, hides the rest, and initialises
 * each slot with the select and click callbacks and a running number.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using JoyDinosaur;

namespace Snaker 
{
    public class BoxGroupUI : MonoBehaviour
    {
        /* FIELDS */

        // Box
        public BoxUI[] boxUI;
        public int group;
        public int boxCount;

        public void Init(int _group, int _boxCount, Action<BoxUI> onSelect, Action<BoxUI> onClick)
        {
            group = _group;
            boxCount = _boxCount;

            for (int i = 0; i < boxUI.Length; i++)
            {
                boxUI[i].gameObject.SetActive(i < boxCount);

                if (i < boxUI.Length)
                {
                    // Numbers advance by five per group, e.g. group 2 slot 0 gets 6.
                    boxUI[i].Init(this, onSelect, onClick, 5 * (group-1)+ i + 1);
                }
            }
        }
    }
}
