/*
 * Drives the game-over ranking board. On enable it finds the player's place in snakerScoreList and
 * calls Show on three slots, or four when the player is below third. Any confirm key or button
 * then asks the UI manager to switch to the GameBalance group.
 */
using UnityEngine;

namespace Snaker
{
    public class GameOverUIManager : MonoBehaviour
    {
        public GameOverRank[] gameOverRanks;

        void OnEnable()
        {
            SingleSnaker player = Singleton<GameController>.Instance.snakerScoreList.Find(obj => obj == PlayerSnaker.Instance);

            int snakerIndex = Singleton<GameController>.Instance.snakerScoreList.IndexOf(player)+ 1;

            int showCount = snakerIndex <= 3 ? 3 : 4;

            for (int i=0;i < showCount;i++)
            {
                gameOverRanks[i].Show(player);
            }
        }

        void Update()
        {
            if(Input.GetKeyDown(KeyCode.Space)||
                Input.GetButtonDown("Submit")||
                Input.GetKeyDown(KeyCode.Return)||
                Input.GetButtonDown("Fire1"))
            {
                Singleton<GameController>.Instance.uiManager.SendMessage("ShowUIGroup", "GameBalance");
            }
        }
    }
}
