/*
 * Returns from the shop to the Game level on Escape or Fire2, playing the back sound first; input
 * is ignored while a message box is open.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CrossyRoad
{
    public class ShopBackButton : MonoBehaviour
    {
        // Update is called once per frame
        void Update()
        {
            if (MessageBox.instance != null) return;
            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Fire2")) {
                Singleton<AudioManager>.Instance.PlayGoBack();
                Singleton<GameManager>.Instance.LoadLevel("Game");
            }
        }
    }
}
