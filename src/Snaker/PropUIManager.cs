/*
 * Runs the pre-game prop panel, where coins can be spent on props before play starts. OnEnable
 * replays the scale tween and marks props already owned as opened, showing a free marker when the
 * matching PlayerPrefs key has never been written. Each Buy method returns early if the prop is
 * owned. Otherwise it opens a MessageBox whose accept callback checks for 50 coins and either
 * offers the shop scene, or deducts the coins, sets the GameData counter, refreshes PlayerDataUI
 * and PropStateUI and re-selects a button. Close shows the game UI and starts the game.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Snaker
{
	public class PropUIManager : MonoBehaviour
	{
		public Sprite openSp;
		public Sprite closeSp;

		/// <summary>
		/// The three arrays are parallel: index 0, 1 and 2 pair an Image, a Text and a free marker
		/// for one prop slot each.
		/// </summary>
		public Image[] buttonImg;
		public Text[] buttonTxt;
		public GameObject[] freeObj;
		public GameObject closeObj;
		public TweenScale ts;

		void OnEnable()
		{
			// ResetToBeginning before Play makes the opening scale animation restart on every
			// enable instead of resuming from its end state.
			ts.ResetToBeginning();
			ts.Play();
			
			buttonImg[1].gameObject.SetActive(false);
			// GameObject.Find only sees active objects, so an active object named DoubleLength
			// must exist in the scene or this line throws on the null result.
			GameObject.Find("DoubleLength").SetActive(false);

			Debug.Log ("测试1=="+buttonImg[0].name);

			if(GameData.DoubleExperience > 0)
			{
				buttonImg[0].sprite = openSp;
				buttonTxt[0].text = "已开启";
				buttonTxt[0].color = Color.white;

				if(!PlayerPrefs.HasKey("Snaker_DoubleExperience"))
				{
					freeObj[0].SetActive(true);
				}
			}

			if(GameData.DoubleExperience > 0)
			{
				buttonImg[1].sprite = openSp;
				buttonTxt[1].text = "已开启";
				buttonTxt[1].color = Color.white;

				if(!PlayerPrefs.HasKey("Snaker_DoubleExperience"))
				{
					freeObj[1].SetActive(true);
				}
			}

			if(GameData.UnBeatableChance > 0)
			{
				buttonImg[2].sprite = openSp;
				buttonTxt[2].text = "已开启";
				buttonTxt[2].color = Color.white;
				
				if(!PlayerPrefs.HasKey("Snaker_UnBeatableChance"))
				{
					freeObj[2].SetActive(true);
				}
			}
		}

		/// <summary>
		/// Focus goes to slot 0 when DoubleExperience is zero, else to slot 2 when UnBeatableChance
		/// is zero, else to closeObj. For example, after buying experience with no shield owned,
		/// focus lands on slot 2.
		/// </summary>
		public void SetSelectButton()
		{

			Debug.Log (GameData.DoubleLength + " " + GameData.DoubleExperience + " " + GameData.UnBeatableChance);

			if(GameData.DoubleExperience == 0)
			{
				EventSystem.current.SetSelectedGameObject(buttonImg[0].gameObject);
			}
			else if(GameData.DoubleExperience == 0)
			{
				EventSystem.current.SetSelectedGameObject(closeObj);
			}
			else if(GameData.UnBeatableChance == 0)
			{
				EventSystem.current.SetSelectedGameObject(buttonImg[2].gameObject);
			}
			else
			{
				EventSystem.current.SetSelectedGameObject(closeObj);
			}
		}

		public void BuyDoubleLength()
		{
			Debug.Log ("双倍长度");
			if(GameData.DoubleExperience > 0 || GameData.DoubleExperience > 0)return;

			MessageBox.OpenMessageBox(transform.parent.parent,
			                          string.Format("确定花费{0}金币购买一次{1}吗？",
			              string.Format("<color=#FF5C38FF>{0}</color>","50"),
			              string.Format("<color=#9AC730FF>{0}</color>","经验双倍")), 2,
				delegate
				{
					// The balance is checked in the accept callback, at the moment of confirming.
					// On a shortage a second MessageBox offers the shop, and LoadShop runs 0.2 s
					// after that is accepted.
					if(GameData.GameCoin < 50)
					{
						MessageBox.OpenMessageBox(transform.parent.parent,"金币不足，是否前往金币商店？",2,
						delegate 
						{
							Invoke("LoadShop",0.2f);
						},null);
						return;
					}
					// Coins are deducted and redrawn first, then the counter is set and the
					// in-game icons are refreshed, and only then is this panel's button restyled.
					GameData.GameCoin -= 50;
					Singleton<PlayerDataUI>.Instance.UpdateCoin();
					GameData.DoubleExperience = 1;
					Singleton<PropStateUI>.Instance.UpdatePropState();
					buttonImg[0].sprite = openSp;
					buttonTxt[0].text = "已开启";
					buttonTxt[0].color = Color.white;
					
					if(!PlayerPrefs.HasKey("Snaker_DoubleExperience"))
					{
						freeObj[0].SetActive(true);
					}
					
					// Refocus runs 0.1 s later through Invoke by method name, so renaming
					// SetSelectButton would silently break it.
					Invoke("SetSelectButton",0.1f);
				},null);
		}

		public void BuyDoubleExperience()
		{
			if(GameData.DoubleExperience > 0)return;
			
			MessageBox.OpenMessageBox(transform.parent.parent,
			                          string.Format("确定花费{0}金币购买一次{1}吗？",
			              string.Format("<color=#FF5C38FF>{0}</color>","50"),
			              string.Format("<color=#9AC730FF>{0}</color>","经验双倍")), 2,
				delegate
					{
					if(GameData.GameCoin < 50)
					{
						MessageBox.OpenMessageBox(transform.parent.parent,"金币不足，是否前往金币商店？",2,
						delegate 
						{
							Invoke("LoadShop",0.2f);
						},null);
						return;
					}
					GameData.GameCoin -= 50;
						Singleton<PlayerDataUI>.Instance.UpdateCoin();
					GameData.DoubleExperience = 1;
					Singleton<PropStateUI>.Instance.UpdatePropState();
						buttonImg[1].sprite = openSp;
						buttonTxt[1].text = "已开启";
					buttonTxt[1].color = Color.white;
					
					if(!PlayerPrefs.HasKey("Snaker_DoubleExperience"))
					{
						freeObj[1].SetActive(true);
					}
					Invoke("SetSelectButton",0.1f);
				},null);
		}

		public void BuyUnbeatableChance()
		{
			// This uses the same confirm, balance check and deduct flow for 50 coins, setting
			// UnBeatableChance to 1 and restyling slot 2.
			if(GameData.UnBeatableChance > 0)return;
			
			MessageBox.OpenMessageBox(transform.parent.parent,
			                          string.Format("确定花费{0}金币购买一次{1}吗？",
			              string.Format("<color=#FF5C38FF>{0}</color>","50"),
			              string.Format("<color=#9AC730FF>{0}</color>","无敌护盾")), 2,
				delegate
					{
					if(GameData.GameCoin < 50)
					{
						MessageBox.OpenMessageBox(transform.parent.parent,"金币不足，是否前往金币商店？",2,
						delegate 
						{
							Invoke("LoadShop",0.2f);
						},null);
						return;
					}
					GameData.GameCoin -= 50;
						Singleton<PlayerDataUI>.Instance.UpdateCoin();
					GameData.UnBeatableChance = 1;
						Singleton<PropStateUI>.Instance.UpdatePropState();
						buttonImg[2].sprite = openSp;
						buttonTxt[2].text = "已开启";
					buttonTxt[2].color = Color.white;
					
					if(!PlayerPrefs.HasKey("Snaker_UnBeatableChance"))
					{
						freeObj[2].SetActive(true);
					}
					Invoke("SetSelectButton",0.1f);
				},null);
		}
		
		/// <summary>
		/// Shows the Game UI group through GameController's uiManager and then starts play.
		/// </summary>
		public void Close()
		{
			Singleton<GameController>.Instance.uiManager.SendMessage("ShowUIGroup","Game");
			Singleton<GameController>.Instance.StartGame();
		}

		void LoadShop()
		{
			// Before leaving for the Home scene, GameData.experience is copied into
			// GameData.Experience and GameManager.startPage is set to ShopFromGame.
			GameData.Experience = GameData.experience;
			GameManager.startPage = "ShopFromGame";

			Singleton<GameManager>.Instance.LoadLevel("Home");
		}
	}
}
