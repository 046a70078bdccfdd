/*
 * Switches the in-game UI between groups by sending "ShowUIGroup" messages to components on the
 * same GameObject. Enabling shows the start-buy group, and the other methods show the resurgence,
 * red packet or balance group. Effects follow the main camera while playing and the UI camera
 * after game over.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CrossyRoad
{
    public class GameUIManager : MonoBehaviour
    {
        public Camera             UICamera;
        public Camera             mainCamera;
        public EventSystem        eventSystem;
        public GameObject         redPacketObj;

        void OnEnable()
        {
            SendMessage("ShowUIGroup", "StartBuy");
            EffectManager.Instance.followCamera = mainCamera;
        }

        public void GameResurgence()
        {
            SendMessage("ShowUIGroup", "Resurgence");
        }

        public void OpenRedPacket(bool gameOver)
        {
            SendMessage("ShowUIGroup", "RedPacket");
            if (gameOver)
            {
                // After a game-ending red packet, WaitForGameOver checks each frame until the red
                // packet object is inactive, then calls GameOver.
                StartCoroutine("WaitForGameOver");
            }
        }

        IEnumerator WaitForGameOver()
        {
            while (redPacketObj.activeSelf)
            {
                yield return 0;
            }
            GameOver();
        }

        public void GameOver()
        {
            SendMessage("ShowUIGroup", "GameBalance");
            EffectManager.Instance.followCamera = UICamera;
        }
    }
}
