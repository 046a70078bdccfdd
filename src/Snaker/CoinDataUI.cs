/*
 * Shows GameData.GameCoin in a text label on enable and whenever UpdateCoin is called, doing
 * nothing if no label is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Snaker {
    public class CoinDataUI : MonoBehaviour
    {
        public Text coinTxt;
        private void OnEnable()
        {
            if (coinTxt)
            {
                UpdateCoin();
            }
        }

        public void UpdateCoin()
        {
            if (coinTxt)
            {
                coinTxt.text = GameData.GameCoin.ToString();
            }
        }
    }
}
