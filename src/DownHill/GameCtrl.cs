/*
 * Runs one round of the downhill game. Each frame while in game, horizontal input starts a player
 * jump coroutine. Once the first jump has happened, start floors are recycled on a timer that
 * shortens as stepCount grows. OpenBox leaves the in-game state, rolls a random reward, adds it to
 * the user data and returns to InGame through the UI callback. GameLose advances the state, then
 * after one second plays the lose sound, shows game over and saves the best step count.
 */
using UnityEngine;
using System.Collections;

namespace DownHill {
	/// <summary>
	/// Game controller.
	/// </summary>
	public class GameCtrl : Singleton<GameCtrl> {

		public static Vector3 cFaceLeftDir = new Vector3( 0f, 270f, 0f );
		public static Vector3 cFaceRightDir = new Vector3( 0f, 180f, 0f );
		public const float cWaitCollapseTime = 2f;
		public const int cCollapseSpeedUpCount = 80;
		public const float cCollapseSpeedUpTime = 0.25f;

		public int stepCount;

		public StepManager stepManager;
		public GameUIManager gameUIManager;
		public Player player;

		public PublicDefinitions.GameStateClass gameState = new PublicDefinitions.GameStateClass();

		public bool startPlay;

		public bool deleteAllKey;

		private float lastCollpaseTime;

		private void Awake() {
			if( this.deleteAllKey ) PlayerPrefs.DeleteAll();
		}

		// Use this for initialization
		void Start () {

			// Initial game.
			this.gameState.EnterToNextState();
			Singleton<AudioManager>.Instance.PlayGameMusic();
			this.gameUIManager.UpdateStar( GameData.UserInfo.getStar );

			// Umeng Analytics - Start Level.
			Umeng.GA.StartLevel( "NormalLevel" );
		}

		// Update is called once per frame
		void Update () {

			// Check is in game.
			if( !this.gameState.CheckIsInGame() ) {
				return;
			}
			if( this.player == null ) {
				return;
			}

			// Check human jump.
			if( Input.GetAxis( "Horizontal" ) != 0 && !this.player.isJumping ) {
				// Each jump resets the collapse timer, so floors only fall away after the wait
				// passes with no jump.
				this.lastCollpaseTime = Time.time;
				if( !this.startPlay ) this.startPlay = true;
				var dir = Vector3.down;
				// Right input gives down plus back and left input gives down plus left; this
				// vector is handed to the player's jump.
				dir += ( Input.GetAxis( "Horizontal" ) > 0 ) ? Vector3.back : Vector3.left;
				this.StartCoroutine( this.player.PlayJump( dir ) );
			}

			// Check collapse steps.
			if( this.startPlay && Time.time - this.lastCollpaseTime > this.GetWaitCollapseTime() ) {
				this.lastCollpaseTime = Time.time;
				this.StartCoroutine ( this.stepManager.RecycleStartFloor() );
			}
		}

		private float GetWaitCollapseTime() {
			int curStepNum = this.stepCount;
			// The wait drops by 0.25 s per 80 steps, using integer division and capped at four
			// drops. 0 steps gives 2 s, 160 steps gives 1.5 s, and 400 or more gives 1 s.
			float waitCollapseTime = cWaitCollapseTime - Mathf.Min( 4, curStepNum / cCollapseSpeedUpCount ) * cCollapseSpeedUpTime;
			return waitCollapseTime;
		}

		/// <summary>
		/// Opens the box.
		/// </summary>
		public void OpenBox( System.Action onFinish ) {
			// The state returns to InGame only inside the callback given to the UI's box
			// animation.
			this.gameState.CurState = PublicDefinitions.GameStateClass.GameState.None;
			this.gameUIManager.SendMessage( "ShowUIGroup", "OpenBox" );
			float random = Random.Range( 0f, 100f );

			string itemName;

			// The roll falls into bands of width 10 for 10 stars, 4 for 50 stars, 80 for 1 star, 2
			// for 100 stars, and 1 for each of the four characters. For example, a roll of 95
			// gives 100 stars.
			if( random < 10f ) {
				GameData.UserInfo.getStar += 10;
				itemName = "star10";
			}
			else if( random < 14f ) {
				GameData.UserInfo.getStar += 50;
				itemName = "star50";
			}
			else if( random < 94f ) {
				GameData.UserInfo.getStar++;
				itemName = "star1";
			}
			else if( random < 96f ) {
				GameData.UserInfo.getStar += 100;
				itemName = "star100";
			}
			else if( random < 97f ) {
				GameData.UserInfo.SetBoughtCharacter( 1 );
				itemName = "role1";
			}
			else if( random < 98f ) {
				GameData.UserInfo.SetBoughtCharacter( 2 );
				itemName = "role2";
			}
			else if( random < 99f ) {
				GameData.UserInfo.SetBoughtCharacter( 3 );
				itemName = "role3";
			}
			else {
				GameData.UserInfo.SetBoughtCharacter( 4 );
				itemName = "role4";
			}

			this.gameUIManager.OpenBox( itemName, delegate {
				this.gameState.CurState = PublicDefinitions.GameStateClass.GameState.InGame;
				this.gameUIManager.UpdateStar( GameData.UserInfo.getStar );
				if( onFinish != null ) onFinish();
				this.gameUIManager.SendMessage( "ShowUIGroup", "Game" );
			} );
		}

		/// <summary>
		/// Game lose.
		/// </summary>
		public void GameLose() {
			if( !this.gameState.CheckIsInGame() ) {
				return;
			}

			// Umeng Analytics - end level.
			Umeng.GA.FinishLevel( "NormalLevel" );
			
			this.gameState.EnterToNextState();
			this.StartCoroutine( this.YieldGameLose() );
		}

		IEnumerator YieldGameLose() {

			// Game over is shown one second after the loss is registered.
			yield return new WaitForSeconds( 1f );
			Singleton<AudioManager>.Instance.PlayGameLose();
			this.gameUIManager.GameOver();

			// Save highest record.
			GameData.UserInfo.maxStep = Mathf.Max( GameData.UserInfo.maxStep, this.stepCount );
			GameData.SaveUserInfo();
			Debug.Log( "Game Lose. " + GameData.UserInfo.maxStep );
		}
	}
}
