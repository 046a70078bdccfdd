using System;
using UnityEngine;
using UnityEngine.UI;

namespace CrossyRoad
{
    /// <summary>
    /// One lucky box in a BoxGroupUI row. It shows its number and passes selection and clicks on
    /// to the page that built the row.
    /// </summary>
    public class BoxUI : MonoBehaviour
    {
        public BoxGroupUI bgu;
        public Text numberTxt;

        private Action<BoxUI> onSelect;
        private Action<BoxUI> onClick;

        public void Init(BoxGroupUI _bgu, Action<BoxUI> _onSelect, Action<BoxUI> _onClick, int number)
        {
            bgu = _bgu;
            onSelect = _onSelect;
            onClick = _onClick;
            numberTxt.text = number.ToString();
        }

        public void OnSelectedGameObject()
        {
            if (onSelect != null)
            {
                onSelect(this);
            }
        }

        public void Click()
        {
            if (onClick != null)
            {
                onClick(this);
            }
        }
    }
}
