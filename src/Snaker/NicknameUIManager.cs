/*
 * Shows a generated nickname, lets the player reroll it with a shake animation, and saves the
 * chosen one to GameData on confirm. OnEnable fills the name at once and, after a short delay,
 * moves UI focus to the reroll button while remembering the previous selection so Confirm can
 * restore it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Snaker
{
	public class NicknameUIManager : MonoBehaviour
	{
		public GameObject randomNameObj;
		public Transform shakeTrans;
		public Text nicknameTxt;

		private GameObject lastSelectObject;
		private string randomName;

		void OnEnable()
		{
			// The focus change is deferred 0.1 s through Invoke by method name, so it runs after
			// this enable pass; renaming SetSelectObject would silently stop it.
			Invoke ("SetSelectObject", 0.1f);
			RandomName(true);
		}
		
		private void SetSelectObject()
		{
			lastSelectObject = EventSystem.current.currentSelectedGameObject;
			EventSystem.current.SetSelectedGameObject(randomNameObj);
		}

		public void RandomName(bool firstTime = false)
		{
			Debug.Log ("----------------");
			if (firstTime) {
				randomName = GameData.RandomNickname();
				nicknameTxt.text = randomName;
			} else {
				StartCoroutine(Shake(delegate{
					randomName = GameData.RandomNickname();
					nicknameTxt.text = randomName;
				}));
			}
		}

		/// <summary>
		/// i grows by 10 per second, so the loop lasts about 0.6 s; PingPong(i,1) rises and falls
		/// between 0 and 1, swinging X and Z between -5 and +5 degrees (i=0.5 gives 0). The
		/// rotation then resets and onFinish runs, so a rerolled name appears only after the shake.
		/// </summary>
		IEnumerator Shake(System.Action onFinish = null)
		{
			float i = 0;
			while(i<6)
			{
				shakeTrans.localEulerAngles = new Vector3 (Mathf.PingPong(i,1) * 10 - 5, 0, Mathf.PingPong(i,1)* 10 - 5 );
				i += Time.deltaTime * 10;
				yield return 0;
			}
			shakeTrans.localEulerAngles = Vector3.zero;                       
			if(onFinish != null) onFinish();
		}

		public void Confirm()
		{
			GameData.PlayerName = randomName;
			EventSystem.current.SetSelectedGameObject(lastSelectObject);
			Singleton<GameManager>.Instance.menuUIManager.SendMessage("HideUIGroup","Nickname");
		}
	}
}
