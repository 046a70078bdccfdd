/*
 * Holds the role and head catalogues that GameData looks up. On startup it wires the message box,
 * starts analytics, can wipe all saved prefs, and shows the UI group named by startScene; for Home
 * it also opens the menu page named by startPage. UI switching is done by SendMessage to this
 * GameObject, so a component handling ShowUIGroup and HideAllUIGroup must sit beside it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CrossyRoad
{
    [System.Serializable]
    public class RoleData
    {
        public string id;
        public string name;
        public int quality;
        public Sprite headSprite;
        public int modelIndex;
    }

    [System.Serializable]
    public class HeadPictureData
    {
        public string id;
        public string name;
        public Sprite headSprite;
        public Color outCircleColor;
        public Color insideCircleColor;
    }

    public class GameManager : Singleton<GameManager>
    {
        public List<HeadPictureData> headPicDataList = new List<HeadPictureData>();
        public List<RoleData> roleDataList = new List<RoleData>();
        public bool deleteAll;
        public GameObject messageBox;
        public Sprite[] borderSprites;
        public Sprite[] rankSprites;
        public Color[] rankBgColor;
        public Sprite[] qulityCoins;
        /// <summary>
        /// Static, so values set before a scene reload survive it and decide what Start opens.
        /// </summary>
        public static string startScene = "Home";
        public static string startPage = "MainMenu";
        // Use this for initialization
        void Awake()
        {
            MessageBox.messageBoxObj = messageBox;
            Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "Android");

            if (deleteAll)
            {
                // Inspector switch that clears every PlayerPrefs key, not only those prefixed
                // CrossyRoad_.
                PlayerPrefs.DeleteAll();
            }

            SendMessage("HideAllUIGroup");
        }

        void Start()
        {
            SendMessage("ShowUIGroup", startScene);
            // Page names other than the three below open no menu page; scenes other than Home only
            // get their UI group shown.
            if (startScene == "Home")
            {
                if (startPage == "MainMenu") {
                    Singleton<MenuUIManager>.Instance.LoadMainMenu();
                }
                else if (startPage == "SelectLevel") {
                    Singleton<MenuUIManager>.Instance.LoadSelectLevel();
                }
                else if (startPage == "ShopFromGame") {
                    Singleton<MenuUIManager>.Instance.LoadShopFromGame();
                }
            }
        }

        // Load Level
        public void LoadLevel(string key)
        {
            SendMessage("ShowUIGroup", key);
        }
    }
}
