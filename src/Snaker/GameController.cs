/*
 * Runs one match as a singleton. On enable it charges one stamina point, or offers the shop when
 * stamina is empty, then loads the player and items. ENDLESS starts at once; other modes first
 * show the prop UI group. Update counts down TIME and SURVIVAL games and handles pausing.
 * UpdateHighBoard keeps a score-ordered leaderboard. GameOver uses that leaderboard to award
 * experience by mode and rank before routing to the revive or game-over UI. BackToLevel and
 * LoadShop leave for the Home scene after setting the page to open.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System;
using PublicDefinitions;

namespace Snaker
{
	public class GameController : Singleton<GameController>
	{
		/// <summary>
		/// FPSDisplay sets this to true when the measured frame rate is too low.
		/// </summary>
		public static bool enableOptimization;

		public enum GameMode
		{
			ENDLESS = 0,
			TIME, SCORE, COMPETITION, FFA, NULL, SURVIVAL, GameModeDuoJi,
		}

		/// <summary>
		/// Because this is static it outlives this component. BackToLevel resets it to NULL when
		/// leaving.
		/// </summary>
		public static GameMode gameMode;

		public EnemySpawner enemySpawner;
		public ItemSpawner itemSpawner;
		public SurvivalController survivalController;
		public GameUIManager uiManager;
		public GameObject player;
		public PublicDefinitions.GameStateClass gameState;
		/// <summary>
		/// EnemySpawner.GetRandomPosition draws spawn points from this boundary.
		/// </summary>
		public readonly Boundary cAlivingBoundary = new Boundary(-86, 86, -48.5f, 48.5f);
		public GameObject ballEffectPrefab;
		public GameObject protectEffectPrefab;
		public GameObject[] candyEffectPrefabs;

		/// <summary>
		/// UpdateHighBoard keeps this list in descending score order, and GameOver takes the
		/// player's rank from their index in it.
		/// </summary>
		public List<SingleSnaker> snakerScoreList = new List<SingleSnaker>();


		/// <summary>
		/// 当前关卡杀死的人数
		/// </summary>
		public int killCount;

		public float gameTime;
		void OnEnable()
		{
			AudioManager.Instance.PlayGameMusic();

			Umeng.GA.StartLevel(gameMode.ToString());
			// With no stamina the match is never loaded. Both dialog answers call by method name
			// after 0.2s, so LoadShop and BackToLevel must keep those names.
			if (GameData.GetStrength() <= 0)
			{
				MessageBox.OpenMessageBox(uiManager.messageBoxParent, "体力不足，是否前往礼包商店？",
				                          (int)BoxType.YesNo, delegate {
					Invoke("LoadShop", 0.2f);
				}, delegate {
					Invoke("BackToLevel", 0.2f);
				});
				return;
			}

			// Infinite stamina means unlimited play and is never decremented.
			if (GameData.GetStrength() != float.PositiveInfinity)
			{
				GameData.Strength--; 
				PlayerDataUI.Instance.UpdateStrength();
			}

			// For non-endless modes StartGame is not called on this path.
			if (gameMode != GameMode.ENDLESS)
			{
				uiManager.SendMessage("ShowUIGroup", "Prop");
				LoadingGame();
				return;
			}
			LoadingGame();
			StartGame();
		}

		/// <summary>
		/// 加载游戏，倒计时之前显示的内容
		/// </summary>
		void LoadingGame()
		{
			GameManager.Instance.inGame = true;
			GameData.ReviveState = 0;
			uiManager.ShowKillCount(killCount);
			// Only these two modes set gameTime, which the countdown in Update uses.
			if (gameMode == GameMode.TIME)
			{
				gameTime = GameData.timeLimit;
			}
			else if (gameMode == GameMode.SURVIVAL)
			{
				gameTime = GameData.survivalTimeLimit;
				survivalController.gameObject.SetActive(true);
			}

			player.SetActive(true);
			itemSpawner.gameObject.SetActive(true);
		}

		/// <summary>
		/// 游戏主流程
		/// </summary>
		public void StartGame()
		{
			// GameOver advances this state machine again, so the two calls must stay in this
			// order.
			gameState.EnterToNextState();
			if (GameData.CanUnbeatable)
			{
				PlayerSnaker.Instance.protectionBall = GameObject.Instantiate(protectEffectPrefab, PlayerSnaker.Instance.transform.position, Quaternion.identity).GetComponent<ProtectionBall>();
				PlayerSnaker.Instance.protectionBall.Init(PlayerSnaker.Instance.transform);
				Debug.Log("生成护盾");
			}
		}

		void Update()
		{
			if (Time.frameCount % 500 == 0)
			{
				GC.Collect();
			}
			if (gameState.CheckIsInGame())
			{
				if (gameMode == GameMode.TIME || gameMode == GameMode.SURVIVAL)
				{
					gameTime -= Time.deltaTime;
					uiManager.ShowGameTime(GameData.FormatTime(gameTime));

					// Clamping to 0 keeps the time display correct and makes GameOver's gameTime
					// <= 0 win checks hold.
					if (gameTime <= 0)
					{
						gameTime = 0;
						PlayerSnaker.Instance.DestroySnaker();
						GameOver(false);
						uiManager.ShowGameTime("00:00");
					}
				}
				//ESC键的实现
				if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Fire2"))
				{
					// Pausing only happens while running; ContinueGame restores timeScale to 1.
					if (Time.timeScale == 1)
					{	
						Time.timeScale= 0;
						uiManager.SendMessage("ShowUIGroup", "Pause");
					}
				}
			}
		}

		public void AddKillCount()
		{
			killCount++;
			uiManager.ShowKillCount(killCount);
		}

		//处理高排行榜逻辑
		public void UpdateHighBoard(SingleSnaker ss)
		{
			// Take scores [50,30,10] and a new snake at 40. exlocation is -1, it is inserted at
			// index 1, and because 1 differs from -1 every row is redrawn. If a snake already at
			// index 1 rises from 35 to 40, it lands at index 1 again and only that row is redrawn.
			int exlocation = -1;
			if (snakerScoreList.Contains(ss))
			{
				exlocation = snakerScoreList.IndexOf(ss);
				snakerScoreList.Remove(ss);
			}
			int i = 0;
			for (i = 0; i < snakerScoreList.Count; i++)
			{
				// With a strict comparison, equal scores go after the snakes already listed.
				if (ss.score > snakerScoreList[i].score)
				{
					if (!snakerScoreList.Contains(ss))
					{
						snakerScoreList.Insert(i, ss);
					}
					break;
				}
			}

			// When no lower score is found the loop ends with i equal to Count and the snake is
			// appended. After an insert, Count has grown, so this check fails.
			if (i == snakerScoreList.Count)
			{
				snakerScoreList.Add(ss);
			}

			if (exlocation != snakerScoreList.IndexOf(ss))
			{
				for (int j = 0; j < snakerScoreList.Count; j++)
				{
					uiManager.ShowHighBoard(j, snakerScoreList[j].snakerName, snakerScoreList[j].score);
				}
			}
			else
			{
				uiManager.ShowHighBoard(exlocation, snakerScoreList[exlocation].snakerName, snakerScoreList[exlocation].score);
			}
		}

		public void GameOver(bool deadByHit)
		{
			// Bonuses build on the stored experience. LoadShop writes the working value back the
			// other way.
			GameData.experience = GameData.Experience;
			Umeng.GA.FinishLevel(gameMode.ToString());
			gameState.EnterToNextState();
			if (gameMode != GameMode.ENDLESS)
			{
				//根据游戏进程给经验
				GameData.experience += GameData.gameOverPrice * (GameData.CanDoubleExperience ? 2 : 1);
				// The rank is 1-based. If no name matches, Find gives null and IndexOf gives -1,
				// so the rank is 0 and no rank bonus is paid.
				int rank = snakerScoreList.IndexOf(snakerScoreList.Find(
					obj => obj.snakerName == PlayerSnaker.Instance.snakerName)) + 1;
				if (rank == 1)
				{
					GameData.experience += GameData.firstRankPrice * (GameData.CanDoubleExperience ? 2 : 1);
					// TIME and SURVIVAL count as a win only when the clock ran out, while FFA
					// counts first place alone as a win.
					if (gameMode == GameMode.TIME && gameTime <= 0)
					{
						GameData.experience += GameData.winGamePrice * (GameData.CanDoubleExperience ? 2 : 1);
					}
					else if (gameMode == GameMode.FFA)
					{
						GameData.experience += GameData.winGamePrice * (GameData.CanDoubleExperience ? 2 : 1);
					}
					else if (gameMode == GameMode.SURVIVAL && gameTime <= 0)
					{
						GameData.experience += GameData.winGamePrice * (GameData.CanDoubleExperience ? 2 : 1);
					}
				}
				else if (rank == 2)
				{
					GameData.experience += GameData.secondRankPrice * (GameData.CanDoubleExperience ? 2 : 1);
				}
				else if (rank == 3)
				{
					GameData.experience += GameData.thirdRankPrice * (GameData.CanDoubleExperience ? 2 : 1);
				}

				// The SCORE and COMPETITION win bonuses are paid whatever the rank.
				if (gameMode == GameMode.SCORE && PlayerSnaker.Instance.score >= GameData.scoreLimit)
				{
					GameData.experience += GameData.winGamePrice * (GameData.CanDoubleExperience ? 2 : 1);
				}

				if (gameMode == GameMode.COMPETITION && PlayerSnaker.Instance.ballCount >= GameData.ballCountLimit)
				{
					GameData.experience += GameData.winGamePrice * (GameData.CanDoubleExperience ? 2 : 1);
				}
			}

			// Deaths by collision wait one second before showing UI, and non-endless modes offer a
			// revive first. The timeout path shows the game-over UI at once.
			if(deadByHit)
			{
				if (gameMode != GameMode.ENDLESS)
				{
					Invoke("ShowReviveUI", 1);					
				}
				else
				{
					Invoke("ShowGameOverUI", 1f);
				}
			}
			else
			{
				ShowGameOverUI();
			}

		
		}
		
        private void ShowReviveUI()
        {
			uiManager.ShowRevive();
        }

        public void ShowGameOverUI()
        {
            // Reaching the red-packet score opens that reward instead of the plain game-over
            // screen.
            if (PlayerSnaker.Instance.score >= GameData.redPacketRewardScore)
            {
				uiManager.OpenRedPacket(true);
            }
            else
            {
                uiManager.GameOver();
            }
        }

		public void PlayerRevive()
		{
			player.SetActive(true);
			PlayerSnaker.Instance.Revive();
			// The state is set straight back to GAME rather than advanced through
			// EnterToNextState.
			gameState.CurState = GameStateClass.GameState.GAME;
		}

        public void ContinueGame()
        {
			PlayerSnaker.Instance.raceTime = 0.2f;
            Time.timeScale = 1;
			uiManager.SendMessage("ShowUIGroup","Game");
			// Clears the selection left on a pause-menu button.
			EventSystem.current.SetSelectedGameObject(null);

		}

		public void BackToLevel()
		{
			Time.timeScale = 1;
			// Modes not listed here, NULL and GameModeDuoJi, leave startPage unchanged.
			switch (gameMode)
			{
				case GameMode.ENDLESS:
					GameManager.startPage = "SelectLevel";
					break;
				case GameMode.TIME:
				case GameMode.SCORE:
				case GameMode.COMPETITION:
					GameManager.startPage = "Chapter2";
					break;
				case GameMode.FFA:
				case GameMode.SURVIVAL:
					GameManager.startPage = "Chapter3";
					break;
			}
			gameMode = GameMode.NULL;
            GameManager.Instance.LoadLevel("Home");
        }

		void LoadShop()
		{
			GameData.Experience = GameData.experience;
			GameManager.startPage = "ShopFromGame";
			GameManager.Instance.LoadLevel("Home");
		}
	}
}
