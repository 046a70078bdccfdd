/*
 * Sends the exit button, the Escape key and the Fire2 input button to one quit path, which either
 * shows the ExitBox confirmation or quits at once.
 */
using UnityEngine;

namespace BraroZa
{
    using UnityEngine.UI;

    public class ExitCheckerManager : MonoBehaviour
    {
        public Button exitButton;
        public bool useExitBox;
        public ExitBox eb;

        private void Awake()
        {
            exitButton.onClick.AddListener(Quit);
        }

        // Update is called once per frame
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Fire2"))
            {
                Quit();
            }
        }

        private void Quit()
        {
            if (useExitBox)
            {
                // Activating the box runs its OnEnable, which plays the tween and selects cancel.
                eb.gameObject.SetActive(true);
            }
            else
            {
                Debug.Log("Application Quit");
                Application.Quit();
            }
        }
    }
}
