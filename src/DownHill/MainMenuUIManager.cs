/*
 * Each time it is enabled, hides the menu objects and replays the logo tween. ShowMenuObjects
 * reveals them again and focuses menuObjects[1] unless a MessageBox instance exists.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace DownHill
{
    public class MainMenuUIManager : MonoBehaviour
    {
        public GameObject[] menuObjects;

        public TweenPos logoTp; 

        public EventSystem eventSystem;
        void OnEnable()
        {
            foreach (var menuObject in menuObjects)
            {
                menuObject.SetActive(false);
            }
            logoTp.ResetToBeginning();
            logoTp.Play();
        }

        public void ShowMenuObjects()
        {
            foreach (var menuObject in menuObjects)
            {
                menuObject.SetActive(true);
            }

            // Unity's bool conversion treats both an unset and a destroyed MessageBox as false.
            if (!MessageBox.instance)
            {
                eventSystem.SetSelectedGameObject(menuObjects[1]);
            }

        }

 

    }

}
