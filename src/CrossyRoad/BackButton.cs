/*
 * Each frame, unless a message box is open, plays the go-back sound and loads the main menu when
 * Escape or the Fire2 button is pressed.
 */
using UnityEngine;

namespace CrossyRoad
{
    public class BackButton : MonoBehaviour
    {
        void Update()
        {
            if (MessageBox.instance != null)
            {
                return;
            }

            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Fire2"))
            {
                AudioManager.Instance.PlayGoBack();
                MenuUIManager.Instance.LoadMainMenu();
            }
        }
    }
}
