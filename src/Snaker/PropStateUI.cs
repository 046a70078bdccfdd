/*
 * Shows the in-game prop indicators. Each icon uses the normal material when its GameData counter
 * is above zero and the gray one otherwise. In GameModeDuoJi the panel hides itself on enable, and
 * the double-length icon is hidden in every mode.
 */
using UnityEngine;
using UnityEngine.UI;
using GameMode = Snaker.GameController.GameMode;

namespace Snaker
{
	public class PropStateUI : Singleton<PropStateUI>
	{
		public Image doubleLengthImg;
		public Image doubleExpImg;
		public Image unbeatableChanceImg;

		void OnEnable()
		{
			if(GameController.gameMode != GameMode.GameModeDuoJi)
			UpdatePropState();
			else
			gameObject.SetActive(false);

			doubleLengthImg.gameObject.SetActive(false);
		}

		/// <summary>
		/// The three counters are checked independently, and zero or a negative value gives gray. A
		/// single call after any purchase refreshes all icons.
		/// </summary>
		public void UpdatePropState()
		{
			if(GameData.DoubleLength > 0)
			{
				MaterialManager.SetNormalMat(doubleLengthImg);
			}
			else
			{
				MaterialManager.SetGrayMat(doubleLengthImg);
			}

			if(GameData.DoubleExperience > 0)
			{
				MaterialManager.SetNormalMat(doubleExpImg);
			}
			else
			{
				MaterialManager.SetGrayMat(doubleExpImg);
			}

			if(GameData.UnBeatableChance > 0)
			{
				MaterialManager.SetNormalMat(unbeatableChanceImg);
			}
			else
			{
				MaterialManager.SetGrayMat(unbeatableChanceImg);
			}
		}
	}
}
