/*
 * Singleton header panel that shows the player's name, level, coins and head picture from
 * GameData.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CrossyRoad
{
    public class PlayerDataUI : Singleton<PlayerDataUI>
    {
        public Text nameTxt;
        public Text levelTxt;
        public Text coinTxt;
        public Image insideCircle;
        public Image headImg;

        void OnEnable()
        {
            nameTxt.text = GameData.PlayerName;
            // The level is computed from GameData.Experience each time the panel is enabled.
            levelTxt.text = string.Format("等级：{0}", GameData.GetLevelByExperience(GameData.Experience).ToString());
            UpdateCoin();
            UpdateHead();
        }

        /// <summary>
        /// Public so that code changing the coins or the head can refresh the panel without
        /// re-enabling it.
        /// </summary>
        public void UpdateCoin()
        {
            coinTxt.text = string.Format("金币：{0}", GameData.GameCoin.ToString());
        }

        public void UpdateHead()
        {
            HeadPictureData hpd = GameData.GetHead(GameData.CurrentHead);
            insideCircle.color = hpd.insideCircleColor;
            headImg.sprite = hpd.headSprite;
            // Resizes the image to the new sprite's own pixel size.
            headImg.SetNativeSize();
        }
    }
}
