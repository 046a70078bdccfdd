// Stand-in for Unity's EventTrigger entries and UnityEvent<T0> (UnityEngine.EventSystems,
// UnityEngine.Events): not Unity. An EventTrigger runs the entries wired for the event it
// receives.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        /// <summary>
        /// Runs only inspector-wired calls; this stub has no AddListener, unlike Unity's
        /// UnityEvent&lt;T0&gt;, which also calls runtime listeners.
        /// </summary>
        public void Invoke(T0 arg0) { InvokePersistent(arg0, true); }
    }
}

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, UpdateSelected = 8, Select, Deselect }

    public partial class EventTrigger
    {
        [Serializable]
        public class TriggerEvent : Events.UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (var entry in triggers.ToArray())
                if (entry.eventID == id) entry.callback.Invoke(eventData);
        }
    }
}
