// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events): not
// Unity. Graphics only hold what the scripts set; Button, EventTrigger and EventSystem pass
// clicks and selection on to their handlers.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        /// <summary>An inspector-wired call: a method of a target object, kept on Instantiate.</summary>
        protected readonly List<KeyValuePair<Object, string>> persistent = new List<KeyValuePair<Object, string>>();
        readonly List<Object> objectArguments = new List<Object>();

        public void AddPersistentListener(Object target, string methodName) { AddPersistentListener(target, methodName, null); }
        /// <summary>An inspector-wired call with an Object argument (as an animation event's), remapped by Instantiate.</summary>
        public void AddPersistentListener(Object target, string methodName, Object argument)
        {
            persistent.Add(new KeyValuePair<Object, string>(target, methodName));
            objectArguments.Add(argument);
        }

        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var clone = (UnityEventBase)Activator.CreateInstance(GetType());
            for (int i = 0; i < persistent.Count; i++)
            {
                Object target, argument;
                clone.AddPersistentListener(map.TryGetValue(persistent[i].Key, out target) ? target : persistent[i].Key, persistent[i].Value,
                    objectArguments[i] != null && map.TryGetValue(objectArguments[i], out argument) ? argument : objectArguments[i]);
            }
            return clone;
        }

        protected void InvokePersistent(object arg, bool hasArg)
        {
            var calls = persistent.ToArray();
            var arguments = objectArguments.ToArray();
            for (int i = 0; i < calls.Length; i++)
            {
                var p = calls[i];
                var objectArgument = arguments[i];
                if (p.Key == null) continue;
                var target = p.Key as MonoBehaviour;
                var m = Engine.FindMessage(p.Key.GetType(), p.Value.Split(':')[0]);
                if (m == null) throw new MissingMethodException(p.Key.GetType().Name + "." + p.Value);
                var parts = p.Value.Split(':');
                object[] args = m.GetParameters().Length == 0 ? null
                    : new[] { objectArgument != null ? objectArgument : parts.Length > 1 ? Convert.ChangeType(parts[1], m.GetParameters()[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture) : arg };
                try { m.Invoke(p.Key, args); }
                catch (System.Reflection.TargetInvocationException e) { Engine.Report(e.InnerException); }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke()
        {
            InvokePersistent(null, false);
            foreach (var c in calls.ToArray()) c();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }
    public class PointerEventData : BaseEventData { }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public class UIBehaviour : MonoBehaviour { }

    /// <summary>
    /// Unlike Unity's EventSystem, this one has no input modules and reads no input, so selection
    /// changes only when SetSelectedGameObject is called.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }

        /// <summary>
        /// Here the last one enabled becomes current and stays current after it is disabled; in
        /// Unity the earliest enabled one is current and a disabled one drops out.
        /// </summary>
        void OnEnable() { current = this; }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (selected == currentSelectedGameObject) return;
            var old = currentSelectedGameObject;
            currentSelectedGameObject = selected;
            foreach (var h in Handlers<IDeselectHandler>(old)) h.OnDeselect(new BaseEventData());
            foreach (var h in Handlers<ISelectHandler>(selected)) h.OnSelect(new BaseEventData());
        }

        /// <summary>As Unity's ExecuteEvents: only an active object's enabled handlers get an event.</summary>
        public static T[] Handlers<T>(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return new T[0];
            return go.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();
        }
    }

    /// <summary>Every handler of Unity's EventTrigger, each a virtual that runs its triggers' entries.</summary>
    public partial class EventTrigger : MonoBehaviour, IPointerClickHandler, ISelectHandler, IDeselectHandler
    {
        public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
        public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
        public virtual void OnPointerEnter(PointerEventData eventData) { Execute(EventTriggerType.PointerEnter, eventData); }
        public virtual void OnPointerExit(PointerEventData eventData) { Execute(EventTriggerType.PointerExit, eventData); }
        public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
        public virtual void OnSelect(BaseEventData eventData) { Execute(EventTriggerType.Select, eventData); }
        public virtual void OnUpdateSelected(BaseEventData eventData) { Execute(EventTriggerType.UpdateSelected, eventData); }
        public virtual void OnDeselect(BaseEventData eventData) { Execute(EventTriggerType.Deselect, eventData); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        /// <summary>
        /// Null unless set; Unity's material gives the default UI material when none is set.
        /// </summary>
        public Material material;
        public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        /// <summary>0 to 1, how much of a filled image shows.</summary>
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
        float fill = 1f;
        /// <summary>Blank placeholder sprites have no pixel size, so the size stays as it is.</summary>
        public void SetNativeSize() { }
    }

    /// <summary>
    /// Holds no texture or uvRect, unlike Unity's RawImage.
    /// </summary>
    public class RawImage : Graphic
    {
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        /// <summary>
        /// Unity's image is targetGraphic as an Image; this stub returns the object's own Image,
        /// whatever targetGraphic holds.
        /// </summary>
        public Image image { get { return GetComponent<Image>(); } }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            // Unlike Unity's Button, this ignores which pointer button clicked and any CanvasGroup
            // that blocks interaction; only the button's own active and interactable state count.
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }
}
