/*
 * Shows one leaderboard row's name and score. Both turn red when the name equals the player
 * snaker's name; otherwise they return to the label color cached in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Snaker
{
    public class HighBoardItem : MonoBehaviour
    {
        public Text nameTxt;
        public Text scoreTxt;

        private Color initColor;

        void Awake()
        {
            initColor = nameTxt.color;
        }

        public void ShowBoard(string _name, int _score)
        {
            nameTxt.text = _name;
            scoreTxt.text = _score.ToString();

            // Matching is by name text, so any entry sharing the player's name is highlighted.
            if (_name == PlayerSnaker.Instance.snakerName)
            {
                nameTxt.color = Color.red;
                scoreTxt.color = Color.red;
            }
            else
            {
                nameTxt.color = initColor;
                scoreTxt.color = initColor;
            }
        }
    }
}
