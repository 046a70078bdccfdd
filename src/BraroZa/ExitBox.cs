/*
 * Confirms quitting. Enabling the box replays its scale tween and, 0.1 s later, saves the current
 * UI selection and selects the cancel button. Cancel restores that selection before hiding the
 * box.
 */
namespace BraroZa
{
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class ExitBox : MonoBehaviour
    {
        public TweenScale boxTs;
        public GameObject cancelObject;
        public EventSystem es;

        private bool hasQuit;

        private GameObject currentSelectObj;

        public void OnEnable()
        {
            gameObject.SetActive(true);

            boxTs.ResetToBeginning();
            boxTs.Play();

            Invoke("SelectCancelButton", 0.1f);
        }

        private void SelectCancelButton()
        {
            currentSelectObj = es.currentSelectedGameObject;
            es.SetSelectedGameObject(cancelObject);
        }

        public void ExitGame()
        {
            // Once hasQuit is set, both ExitGame and Cancel return at once, so further presses
            // during shutdown are ignored.
            if (hasQuit) return;

            Application.Quit();

            hasQuit = true;

            Debug.Log("Application Quit");
        }

        public void Cancel()
        {
            if (hasQuit) return;

            es.SetSelectedGameObject(currentSelectObj);

            gameObject.SetActive(false);
        }
    }
}
