/*
 * Shows a modal dialog cloned from the static messageBoxObj prefab under a given parent. An
 * OpenMessageBox overload fills in the text, button count, callbacks and panel offset, then calls
 * Init. Init shows the text, replays the scale tween, and 0.1 s later selects the confirm button
 * while remembering the previous selection. Sure and Cancel run their callback, restore that
 * selection and destroy the dialog.
 */
namespace BraroZa
{
    using System;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class MessageBox : GameObjectCacher
    {
        /// <summary>
        /// Must be assigned before any OpenMessageBox call, since every dialog is cloned from it.
        /// </summary>
        public static GameObject messageBoxObj;

        public TweenScale boxTs;

        public GameObject sureObject;
        public GameObject cancelObject;

        public Text introTxt;

        private string content;
        private int buttonCount;

        private Action sureAction;
        private Action cancelAction;

        private GameObject currentSelectObj;

        private Vector3 initPos;

        /// <summary>
        /// Points to the most recently initialized dialog; in this class only Cancel resets it to
        /// null.
        /// </summary>
        public static MessageBox instance;

        /// <summary>
        /// The button count by name: OKCancel shows both buttons.
        /// </summary>
        public enum ButtonStyle
        {
            OKCancel = 2
        }

        public static void OpenMessageBox(Transform parentTrans, string _content, ButtonStyle _buttonStyle, Action _sureAction, Action _cancelAction, Vector3 _initPos)
        {
            // ButtonStyle.OKCancel casts to 2, the count that keeps both buttons.
            OpenMessageBox(parentTrans, _content, (int)_buttonStyle, _sureAction, _cancelAction, _initPos);
        }

        public static void OpenMessageBox(Transform parentTrans, string _content, int _buttonCount, Action _sureAction, Action _cancelAction, Vector3 _initPos)
        {
            var messageBox = Instantiate(messageBoxObj);
            messageBox.transform.SetParent(parentTrans);
            // SetParent keeps the world position by default, so local position and scale are reset
            // to put the dialog at the parent's origin at unit scale.
            messageBox.transform.localPosition = Vector3.zero;
            messageBox.transform.localScale = Vector3.one;
            MessageBox mb = messageBox.GetComponent<MessageBox>();
            mb.content = _content;
            mb.buttonCount = _buttonCount;
            mb.sureAction = _sureAction;
            mb.cancelAction = _cancelAction;
            mb.initPos = _initPos;
            mb.Init();
        }

        public static void OpenMessageBox(Transform parentTrans, string _content, int _buttonCount, Action _sureAction = null, Action _cancelAction = null)
        {
            var messageBox = Instantiate(messageBoxObj);
            messageBox.transform.SetParent(parentTrans);
            messageBox.transform.localPosition = Vector3.zero;
            messageBox.transform.localScale = Vector3.one;
            MessageBox mb = messageBox.GetComponent<MessageBox>();
            mb.content = _content;
            mb.buttonCount = _buttonCount;
            mb.sureAction = _sureAction;
            mb.cancelAction = _cancelAction;
            mb.initPos = Vector3.zero;
            mb.Init();
        }

        public void Init()
        {
            instance = this;
            introTxt.text = content;

            boxTs.ResetToBeginning();
            boxTs.Play();

            // initPos moves the tweened panel, not the dialog root, which stays at the parent's
            // origin.
            boxTs.transform.localPosition = initPos;

            // Only a count of exactly 2 keeps both buttons; any other value, such as 1, hides
            // cancel and centers confirm by zeroing its x while keeping y and z.
            if (buttonCount == 2)
            {
                Invoke("SelectSureButton", 0.1f);
            }
            else
            {
                Invoke("SelectSureButton", 0.1f);
                cancelObject.SetActive(false);
                sureObject.transform.localPosition = new Vector3(0, sureObject.transform.localPosition.y, sureObject.transform.localPosition.z);
            }
        }

        private void SelectSureButton()
        {
            // Read when the delayed call runs, 0.1 s after Init, so this holds whatever was
            // selected at that moment.
            currentSelectObj = EventSystem.current.currentSelectedGameObject;
            EventSystem.current.SetSelectedGameObject(sureObject);
        }

        private void SelectCancelButton()
        {
            currentSelectObj = EventSystem.current.currentSelectedGameObject;
            EventSystem.current.SetSelectedGameObject(cancelObject);
        }

        public void Sure()
        {
            if (sureAction != null)
            {
                sureAction();
            }
            // Restored before the destroy so navigation returns to the object that was selected
            // before the dialog.
            EventSystem.current.SetSelectedGameObject(currentSelectObj);
            Destroy(gameObject);
        }

        public void Cancel()
        {
            if (cancelAction != null)
            {
                cancelAction();
            }
            EventSystem.current.SetSelectedGameObject(currentSelectObj);
            Destroy(gameObject);
            instance = null;
        }

    }

    /// <summary>
    /// The button count of a message box by name: YesNo shows both buttons.
    /// </summary>
    public enum BoxType
    {
        YesNo = 2
    }
}
