/*
 * A singleton that switches between the menu's UI groups by sending ShowUIGroup, AddUIGroup or
 * HideAllUIGroup messages to its own GameObject. Each Load method sends one group name.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace CrossyRoad
{
    public class MenuUIManager : Singleton<MenuUIManager>
    {
        public EventSystem eventSystem;
        public GameObject luckyBoxesObj;

        void OnEnable()
        {
            Singleton<AudioManager>.Instance.PlayMenuMusic();
            // On enable the menu music plays and every UI group is hidden. Showing a screen is
            // left to a later Load call.
            SendMessage("HideAllUIGroup");
        }

        /// <summary>
        /// Shows the main menu and shows the lucky-box entry only while boxes remain. If no name
        /// has been stored yet, it also adds the Nickname group.
        /// </summary>
        public void LoadMainMenu()
        {
            SendMessage("ShowUIGroup", "MainMenu");
            luckyBoxesObj.SetActive(GameData.BoxCount > 0);
            if (string.IsNullOrEmpty(GameData.PlayerName))
            {
                SendMessage("AddUIGroup", "Nickname");
            }
        }

        public void LoadSkin()
        {
            SendMessage("ShowUIGroup", "Skin");
        }

        public void LoadHead()
        {
            SendMessage("ShowUIGroup", "Head");
        }

        public void LoadShop()
        {
            SendMessage("ShowUIGroup", "Shop");
        }

        public void LoadLuckyBoxes()
        {
            SendMessage("ShowUIGroup", "LuckyBoxes");
        }

        public void LoadSelectLevel()
        {
            SendMessage("ShowUIGroup", "SelectLevel");
        }

        public void LoadShopFromGame()
        {
            SendMessage("ShowUIGroup", "ShopFromGame");
        }
    }
}
