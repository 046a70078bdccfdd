using System;
using UnityEngine;
using Snaker;

namespace JoyDinosaur
{
    /// <summary>
    /// One lucky box in a row of BoxGroupUI: selecting it calls onSelect, clicking it calls
    /// onClick, each with this box.
    /// </summary>
    public class BoxUI : MonoBehaviour
    {
        public BoxGroupUI bgu;
        public int number;

        private Action<BoxUI> onSelect;
        private Action<BoxUI> onClick;

        public void Init(BoxGroupUI _bgu, Action<BoxUI> _onSelect, Action<BoxUI> _onClick, int _number)
        {
            bgu = _bgu;
            onSelect = _onSelect;
            onClick = _onClick;
            number = _number;
            EventTriggerListener.Get(gameObject).onSelect = delegate { if (onSelect != null) onSelect(this); };
            EventTriggerListener.Get(gameObject).onClick = delegate { if (onClick != null) onClick(this); };
        }
    }
}
