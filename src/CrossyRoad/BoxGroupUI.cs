/*
 * Stores a group number and visible box count, shows only the first boxCount boxes, and passes
 * both callbacks to every box, hidden ones included.
 */
using System;
using UnityEngine;

namespace CrossyRoad
{
    public class BoxGroupUI : MonoBehaviour
    {
        #region --- VARIABLES ---

        public BoxUI[] boxUI;
        public int            group;
        public int            boxCount;

        #endregion

        #region --- OTHERS ---

        public void Init(int _group, int _boxCount, Action<BoxUI> onSelect, Action<BoxUI> onClick)
        {
            group = _group;
            boxCount = _boxCount ;
            for (int i = 0; i < boxUI.Length; i++)
            {
                boxUI[i].gameObject.SetActive(i < boxCount);
                if (i < boxUI.Length)
                {
                    // Numbers boxes globally with five per group, so group 2, box index 0 gets
                    // number 6.
                    boxUI[i].Init(this, onSelect, onClick, 5 * (group - 1) + i + 1);
                }
            }
        }

        #endregion
    }
}
