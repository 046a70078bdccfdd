/*
 * Forwards pointer and selection events on one GameObject to optional delegates that receive that
 * object rather than the event data. Get returns the component already on the object or adds one,
 * so callers share a single listener per object.
 */
namespace BraroZa
{
    using UnityEngine;
    using UnityEngine.EventSystems;

    public class EventTriggerListener : EventTrigger
    {
        public delegate void VoidDelegate(GameObject go);

        /// <summary>
        /// Assigning with = replaces an earlier handler on the same object; += keeps both.
        /// </summary>
        public VoidDelegate onClick;
        public VoidDelegate onDown;
        public VoidDelegate onEnter;
        public VoidDelegate onExit;
        public VoidDelegate onUp;
        public VoidDelegate onSelect;
        public VoidDelegate onUpdateSelect;
        public VoidDelegate onDeSelect;

        public static EventTriggerListener Get(GameObject go)
        {
            EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
            if (listener == null)
            { 
                listener = go.AddComponent<EventTriggerListener>();
            }
            return listener;
        }

        /// <summary>
        /// These overrides do not call the base methods, so entries in the inherited triggers list
        /// are not run for these events.
        /// </summary>
        public override void OnPointerClick(PointerEventData eventData)
        {
            // Each handler is skipped while its delegate is null.
            if (onClick != null) onClick(gameObject);
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            if (onDown != null) onDown(gameObject);
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
            if (onEnter != null) onEnter(gameObject);
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            if (onExit != null) onExit(gameObject);
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            if (onUp != null) onUp(gameObject);
        }

        public override void OnSelect(BaseEventData eventData)
        {
            if (onSelect != null) onSelect(gameObject);
        }

        public override void OnUpdateSelected(BaseEventData eventData)
        {
            if (onUpdateSelect != null) onUpdateSelect(gameObject);
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            if (onDeSelect != null) onDeSelect(gameObject);
        }
    }
}
