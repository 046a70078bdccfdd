/*
 * Persistent game controller that starts analytics and can wipe saved prefs. It refills strength
 * when the saved login day is at least a full day old, and saves the current date whenever the
 * application pauses, resumes or quits. The static startScene and startPage are kept across scene
 * loads. Start reads them to open a menu page with menu music, or to play game music in other
 * scenes.
 */
namespace Snaker
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.SceneManagement;

    public class GameManager : Singleton<GameManager>
    {
        public List<SnakerData> snakerDataList = new List<SnakerData>();

        public List<HeadPictureData> headPicDataList = new List<HeadPictureData>();

        public static string startScene = "Home";

        public static string startPage = "MainMenu";

        public bool deleteAll;

        public MenuUIManager menuUIManager;

        public Sprite[] borderSprites;

        public Sprite[] rankSprites;

        public Color[] rankBgColor;

        public Sprite[] qulityCoins;

        public Sprite[] packageBagSprites;

        public Sprite[] packageBorderSprites;

        public Color[] packageLineColor;

        public Sprite survivalNormalSprite;

        public Sprite survivalFireSprite;

        public GameObject messageBoxPrefab;

        public bool inGame;

        /// <summary>
        /// deleteAll runs before CheckStrength. After a wipe, LastLoginTime reads as today, so no
        /// refill happens.
        /// </summary>
        private void Awake()
        {
            //初始化 umeng
            Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "Android");
            if (deleteAll)
            {
                PlayerPrefs.DeleteAll();
            }
            MessageBox.messageBoxObj = messageBoxPrefab;

            CheckStrength();
        }

        private void Start()
        {
            if (startScene == "Home")
            {
                if (startPage == "MainMenu")
                {
                    menuUIManager.LoadMainMenu();
                }
                else if (startPage == "SelectLevel")
                {
                    menuUIManager.LoadSelectLevel();
                }
                else if (startPage == "Chapter2")
                {
                    menuUIManager.LoadChapter(2);
                }
                else if (startPage == "Chapter3")
                {
                    menuUIManager.LoadChapter(3);
                }
                else if (startPage == "ShopFromGame")
                {
                    menuUIManager.LoadShopFromGame();
                }

                AudioManager.Instance.PlayMenuMusic();
                inGame = false;
            }
            else
            {

                AudioManager.Instance.PlayGameMusic();
                inGame = true;
            }
        }

        /// <summary>
        /// LastLoginTime is saved at midnight. For example, a save on day D read at 08:00 on day
        /// D+1 gives Days = 1, so strength below full is refilled and today's date is written.
        /// </summary>
        private void CheckStrength()
        {
            System.TimeSpan loginTimeSpan = System.DateTime.Now.Subtract(System.DateTime.Parse(GameData.LastLoginTime));
            Debug.Log("loginTimeSpan " + loginTimeSpan.Days);
            if (loginTimeSpan.Days > 0)
            {
                if (GameData.Strength < GameData.fullStrength)
                {
                    GameData.Strength = GameData.fullStrength;
                }
                SaveData();
            }
        }

        /// <summary>
        /// startScene is set before loading, so the static value tells the next Start whether it is
        /// in the Home scene.
        /// </summary>
        public void LoadLevel(string key)
        {
            startScene = key;
            SceneManager.LoadScene("SnakerTournamentPurchase_" + key);
        }

        /// <summary>
        /// Grants any rewards still pending so they are not lost before the final save.
        /// </summary>
        void OnApplicationQuit()
        {
            if (GameData.rewardSnakerList.Count > 0)
            {
                Debug.LogWarning("还没来得及给你奖励,你就关游戏啦！");
                foreach (var snaker in GameData.rewardSnakerList)
                {
                    GameData.AddSnaker(snaker.id);
                }
            }
            SaveData();
        }

        /// <summary>
        /// Called for both pause and resume, so the date is saved in both cases.
        /// </summary>
        void OnApplicationPause(bool pause)
        {
            SaveData();
        }

        private void SaveData()
        {
            System.DateTime now = System.DateTime.Now;
            now = new System.DateTime(now.Year, now.Month, now.Day);
            GameData.LastLoginTime = now.ToString();
            Debug.Log("save login time" + GameData.LastLoginTime);
        }
    }
}
