/*
 * Each frame, Escape or the Fire2 button plays the go-back sound and returns to level selection;
 * input is ignored while a message box instance exists.
 */
using UnityEngine;

namespace Snaker
{
    public class LevelBackButton : MonoBehaviour
    {
        private void Update()
        {
            //Disable when the message box is open
            if (MessageBox.instance != null)
            {
                return;
            }

            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Fire2"))
            {
                AudioManager.Instance.PlayGoBack();
                GameManager.Instance.menuUIManager.LoadSelectLevel();
            }
        }
    }
}
