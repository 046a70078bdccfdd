/*
 * Each frame, Escape or Fire2 plays the OK sound and loads the "Game" level by name, unless a
 * message box instance is open.
 */
using UnityEngine;

namespace Snaker
{
    public class ShopBackButton : MonoBehaviour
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
                AudioManager.Instance.PlayOK();
                GameManager.Instance.LoadLevel("Game");
            }
        }
    }
}
