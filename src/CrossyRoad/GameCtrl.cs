/*
 * Drives one run of the road-crossing game each frame: it advances the camera target, asks
 * roadsManager for new roads, turns key and button presses into player jumps, and toggles pause
 * through Time.timeScale. The run is lost when the player falls too far behind the camera.
 * GameLose marks the player dead and lets the UI offer a resurgence. GameOver then advances
 * gameState, stores the best score and experience, and picks the red-packet or game-over screen.
 * The score throughout is the player's world x position cast to int.
 */
using UnityEngine;

namespace CrossyRoad
{
    public class GameCtrl : Singleton<GameCtrl>
    {
        public PublicDefinitions.GameStateClass gameState = new PublicDefinitions.GameStateClass();
        public int roadCount = 0;
        public RoadsManager roadsManager;
        public Player player;

        public bool startPlay;
        public GameObject startObj;
        public GameUIManager uiManager;
        public UFO ufo;
        /// <summary>
        /// Units along x that the camera target may lead the player before the UFO is sent and the
        /// run is lost.
        /// </summary>
        public const float cSendUFOOffset = 9;
        float lastCollpaseTime;
        public bool boughtShiled;
        public bool boughtDoubleEXP;
        /// <summary>
        /// Integer x of the camera target at the last road update, so roads are refreshed once each
        /// time the target crosses a new whole unit.
        /// </summary>
        private int lastCamTgtPosX;
        public const float cCameraTgtMoveSpeed = 0.5f;

        void Start()
        {
            Singleton<AudioManager>.Instance.PlayGameMusic();
        }

        void Update()
        {
            if (!gameState.CheckIsInGame() || player.isDead)
                return;

            if (startPlay)
            {
                // Auto-scroll at 0.5 units per second, so UpdateRoads runs about every two
                // seconds.
                player.camTarget.localPosition += Vector3.right * cCameraTgtMoveSpeed * Time.deltaTime;
                var camTgtPos = player.camTarget.localPosition;
                if ((int)camTgtPos.x > lastCamTgtPosX)
                {
                    roadsManager.UpdateRoads();
                    lastCamTgtPosX = (int)player.camTarget.localPosition.x;
                }
                // when diapper from camera side and destroy start
                Vector3 cameraPos = Camera.main.transform.localPosition;
                if (cameraPos.x > 4)
                    Destroy(startObj);
            }

            if (!player.isJumping)
            {
                Vector3 dir = Vector3.zero;

                if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Fire2"))
                {
                    // Escape or the secondary button toggles pause; a timeScale of 0 freezes
                    // time-scaled motion, and the matching UI group is shown.
                    if (Time.timeScale == 1)
                    {
                        Time.timeScale = 0;
                        uiManager.SendMessage("ShowUIGroup", "Pause");
                    }
                    else {
                        Time.timeScale = 1;
                        uiManager.SendMessage("ShowUIGroup", "Game");
                    }
                }
                if (Time.timeScale == 0)
                    return;

                if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown((KeyCode)10) || Input.GetButtonDown("Submit") || Input.GetMouseButtonDown(0) || Input.GetButtonDown("Fire1"))
                {
                    // Forward is +x. Forward and backward moves clear standingWood, while the
                    // sideways arrows keep it.
                    dir = Vector3.right;
                    player.standingWood = null;
                }
                else if (Input.GetKeyDown(KeyCode.RightArrow))
                {
                    dir = Vector3.back;
                }
                else if (Input.GetKeyDown(KeyCode.LeftArrow))
                {
                    dir = Vector3.forward;
                }
                else if (Input.GetKeyDown(KeyCode.UpArrow))
                {
                    dir = Vector3.right;
                    player.standingWood = null;
                }
                else if (Input.GetKeyDown(KeyCode.DownArrow))
                {
                    dir = Vector3.left;
                    player.standingWood = null;
                }

                if (dir != Vector3.zero)
                {
                    lastCollpaseTime = Time.time;

                    // The first jump starts the run and with it the camera scroll above.
                    if (!startPlay)
                        startPlay = true;

                    player.StartCoroutine(player.PlayJump(dir));
                }
            }

            if (startPlay) {
                Vector3 camPos = player.camTarget.localPosition;
                // Example: a target at x 20 and a player at x 10.5 give a lead of 9.5, above 9, so
                // the UFO appears. Clearing startPlay stops the scroll and keeps this branch from
                // firing again before GameLose runs one second later.
                if (camPos.x - player.transform.localPosition.x > cSendUFOOffset)
                {
                    lastCollpaseTime = Time.time;
                    ufo.gameObject.SetActive(true);
                    Invoke("GameLose", 1);
                    startPlay = false;
                }
            }
        }

        public void GameLose() {
            // Ignored outside the in-game state, so calls after GameOver has advanced the state do
            // nothing.
            if (!gameState.CheckIsInGame())
                return;

            player.isDead = true;
            uiManager.Invoke("GameResurgence", 2f);
        }

        public void GameOver() {
            if (!gameState.CheckIsInGame())
                return;

            uiManager.SendMessage("HideUIGroup", "Resurgence");
            Umeng.GA.FinishLevel("NormalLevel");

            gameState.EnterToNextState();

            var hiscore = PlayerPrefsManager.CrossyRoadPrefs.LoadBestScore();
            // A best score is written only for distances above 100 that beat the stored one. For
            // example, x 150 against a stored 120 saves 150, while x 90 is never saved.
            if ((int)player.transform.position.x > 100)
            {
                if ((int)player.transform.position.x > hiscore)
                {
                    PlayerPrefsManager.CrossyRoadPrefs.SaveBestScore((int)player.transform.position.x);
                }
            }

            // Starts from the persisted experience and adds this run's reward, computed as in
            // GameData.GetGameExperience.
            GameData.experience = GameData.Experience;
            Debug.Log("get exp: " + GameData.GetGameExperience((int)player.transform.position.x, boughtDoubleEXP));
            GameData.experience += GameData.GetGameExperience((int)player.transform.position.x, boughtDoubleEXP);

            // Reaching redPacketRewardScore (100) opens the red packet instead of the plain
            // game-over screen.
            if ((int)player.transform.position.x >= GameData.redPacketRewardScore) {
                uiManager.OpenRedPacket(true);
            }
            else {
                uiManager.GameOver();
            }
        }
    }
}
