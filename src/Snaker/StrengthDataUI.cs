/*
 * Shows the endless-stamina label and refreshes it once per real-time second until the time stored
 * in GameData.EndlessTimeLimt has passed. UpdateStrength refreshes GameData first, then restarts
 * the ShowTimeRemaining coroutine by name so that only one copy runs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

namespace Snaker
{
	public class StrengthDataUI : MonoBehaviour 
	{
		public Text normalStrengthTxt;
		public Text endlessStrengthTxt;
		public Text endlessTimeTxt;

		void OnEnable()
		{
			UpdateStrength();
		}

		public void UpdateStrength()
		{
			GameData.GetStrength();

			normalStrengthTxt.text = string.Empty;

			TimeSpan timeSpan = DateTime.Parse(GameData.EndlessTimeLimt).Subtract(DateTime.Now);

			endlessStrengthTxt.text = "无限体力";

			StopCoroutine("ShowTimeRemaining");
			StartCoroutine("ShowTimeRemaining");
		}

		IEnumerator ShowTimeRemaining()
		{
			TimeSpan timeSpan;
			do
			{
				yield return new WaitForSecondsRealtime(1);

				// The loop ends once the remaining TimeSpan is negative, as its string's minus
				// sign shows; UpdateStrength then runs again.
				timeSpan = DateTime.Parse(GameData.EndlessTimeLimt).Subtract(DateTime.Now);

				endlessStrengthTxt.text = string.Format("无限体力", (timeSpan.Days + 1).ToString());

			} while (!timeSpan.ToString().Contains("-"));

			UpdateStrength();
		}
	}
}
