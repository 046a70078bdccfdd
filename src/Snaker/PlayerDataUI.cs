/*
 * Fills the player profile widgets (head picture, name, level, coins and strength) from GameData
 * when enabled. Each update is public so other screens can refresh one field through the Singleton
 * instance after changing GameData. The text fields may be left unassigned, but the three head
 * images are used without null checks.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Snaker
{
	public class PlayerDataUI : Singleton<PlayerDataUI>
	{
		public Text nameTxt;
		public Text levelTxt;
		public Text coinTxt;
		public Text strengthTxt;

		public Image outCircle;
		public Image insideCircle;
		public Image headImg;
		
		void OnEnable()
		{
			UpdateHead();
			if(nameTxt != null)
				UpdateName();
			if(coinTxt != null)
				UpdateCoin();
			if(levelTxt != null)
				UpdateLevel();
			if(strengthTxt != null)
				UpdateStrength();
		}

		public void UpdateHead()
		{
			// Both circle colours and the sprite come from the HeadPictureData for
			// GameData.CurrentHead; SetNativeSize then resizes the image to that sprite's own
			// size.
			HeadPictureData head = GameData.GetHead(GameData.CurrentHead);
			outCircle.color = head.outCircleColor;
			insideCircle.color = head.insideCircleColor;
			headImg.sprite = head.headSprite;

			headImg.SetNativeSize();
		}

		public void UpdateName()
		{
			if(nameTxt != null)
				nameTxt.text = GameData.PlayerName;
		}

		public void UpdateCoin()
		{
			if(coinTxt != null)
			coinTxt.text = string.Format("金币：{0}",GameData.GameCoin.ToString());
		}

		public void UpdateLevel()
		{
			// The level shown is derived from stored experience through
			// GameData.GetLevelByExperience rather than read directly.
			if(levelTxt != null)
			levelTxt.text = string.Format("等级：{0}",GameData.GetLevelByExperience(GameData.Experience).ToString());
		}

		public void UpdateStrength()
		{
			if(strengthTxt != null)
			{
				// An infinite value from GetStrength selects the endless branch. There
				// GameData.EndlessTimeLimt is parsed with DateTime.Parse, which throws
				// FormatException if the string is not a valid date.
				if(GameData.GetStrength() == Mathf.Infinity)
				{
					System.TimeSpan ts = System.DateTime.Parse(GameData.EndlessTimeLimt).Subtract(System.DateTime.Now);
					strengthTxt.text = string.Format("无限体力",(ts.Days+1).ToString());
				}
				else
				{
					strengthTxt.text = string.Format("体力：{0}",GameData.Strength.ToString());
				}
			}
		}
	}
}
