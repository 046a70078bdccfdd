/*
 * On enable, replays the panel's scale tween, shows the level derived from GameData.Experience and
 * fires a burst of celebration effects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Snaker
{
	public class UpgradeUIManager : MonoBehaviour 
	{
		public TweenScale panelTs;
		public Text levelTxt;

		int level;

		public void OnEnable()
		{
			panelTs.ResetToBeginning();
			panelTs.Play();

			level = GameData.GetLevelByExperience(GameData.Experience);
			levelTxt.text = level.ToString();

			StartCoroutine("PlayEffect");
		}

		IEnumerator PlayEffect()
		{
			for (int i = 0; i < 20; i++)
			{
				// x and y fall in the middle half of the screen. z is a random offset minus the
				// effect camera's local z, so with the camera at z = -10 the depth ranges from -20
				// to 30.
				Vector3 pos = new Vector3(Random.Range(Screen.width * 0.25f, Screen.width * 0.75f), Random.Range(Screen.height * 0.25f, Screen.height * 0.75f), Random.Range(-30f, 20f) - Singleton<EffectManager>.Instance.effectCamera.transform.localPosition.z);
				// Random.Range with int bounds excludes the upper one, so the names run from
				// Success1 to Success5.
				Singleton<EffectManager>.Instance.PlayEffect("Success" + Random.Range(1, 6), Singleton<EffectManager>.Instance.effectCamera.ScreenToWorldPoint(pos), true);

				// Twenty bursts 0.05 s apart span about one second of scaled time.
				yield return new WaitForSeconds(0.05f);
			}
		}
	}
}
