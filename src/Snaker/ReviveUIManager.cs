/*
 * Offers a revive after death in tiers chosen by GameData.ReviveState: 0 is free, 1 costs 20 coins
 * and 2 is a purchase through AndroidSDKManager. OnEnable clears focus, replays the tween, shows
 * only the current tier's UI group and selects its button after 0.1 s. A successful revive
 * advances the tier and sets canRevive. Close then hides the panel and either revives the player
 * or shows game over.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Snaker
{
	public class ReviveUIManager : MonoBehaviour
	{
		public TweenScale ts;
		public GameObject freeObj;
		public GameObject coinObj;
		public GameObject rmbObj;

		/// <summary>
		/// canRevive is reset on each enable, so closing without a successful revive always ends in
		/// game over.
		/// </summary>
		private bool canRevive = false;

		void OnEnable()
		{
			EventSystem.current.SetSelectedGameObject(null);
			canRevive = false;
			ts.ResetToBeginning();
			ts.Play();

			SendMessage("HideAllUIGroup");

			// A ReviveState outside 0 to 2 leaves every group hidden and nothing selected.
			switch(GameData.ReviveState)
			{
			case 0:
				SendMessage("ShowUIGroup","Free");
				StartCoroutine("SelectButton",freeObj);
				break;
			case 1:
				SendMessage("ShowUIGroup","Coin");
				StartCoroutine("SelectButton",coinObj);
				break;
			case 2:
				SendMessage("ShowUIGroup","RMB");
				StartCoroutine("SelectButton",rmbObj);
				break;
			}
		}

		IEnumerator SelectButton(GameObject obj)
		{
			yield return new WaitForSeconds(0.1f);
			EventSystem.current.SetSelectedGameObject(obj);
		}

		/// <summary>
		/// A free revive moves the state to 1 and a coin revive moves it to 2. The paid tier leaves
		/// ReviveState at 2, so later deaths keep offering the purchase.
		/// </summary>
		public void Revive(int state)
		{
			switch(state)
			{
			case 0:
				FinishRevive();
				GameData.ReviveState = 1;
				break;
			case 1:
				MessageBox.OpenMessageBox(transform.parent,
				                          string.Format("确定花费{0}金币购买一次{1}吗？",
				                                        string.Format("<color=#FF5C38FF>{0}</color>","20"),
				                                        string.Format("<color=#9AC730FF>{0}</color>","复活机会")), 2,
				                          delegate
				{
					Debug.Log("gamecoin " + GameData.GameCoin);
					if(GameData.GameCoin < 20)
					{
						MessageBox.OpenMessageBox(transform.parent,"金币不足",1);
						return;
					}
					
					GameData.GameCoin -= 20;
					Singleton<PlayerDataUI>.Instance.UpdateCoin();
					
					FinishRevive();
					GameData.ReviveState = 2;
				});
				break;
			case 2:
				// The SDK reports back through one of three callbacks. Only PaySuccess revives;
				// failure and cancel show a message and do not call Close.
				Singleton<AndroidSDKManager>.Instance.Buy("TOOL9",PaySuccess,PayFail,PayCancel);
				break;
			}
		}

		void PaySuccess()
		{
			FinishRevive();
		}

		void PayFail()
		{
			MessageBox.OpenMessageBox(transform.parent,"购买失败！",1);
		}

		void PayCancel()
		{
			MessageBox.OpenMessageBox(transform.parent,"支付取消！",1);
		}

		/// <summary>
		/// canRevive must be set before Close runs, because Close reads it to choose between
		/// PlayerRevive and ShowGameOverUI.
		/// </summary>
		public void FinishRevive()
		{
			canRevive = true;
			Close();
		}

		public void Close()
		{
			Singleton<GameController>.Instance.uiManager.SendMessage("HideUIGroup","Revive");

			if(canRevive)
			{
				Singleton<GameController>.Instance.PlayerRevive();
			}
			else
			{
				Singleton<GameController>.Instance.ShowGameOverUI();
			}
		}
	}
}
