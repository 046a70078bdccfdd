/*
 * Switches menu screens by sending ShowUIGroup with a group name to this GameObject, and swaps the
 * background sprite to match. The main menu uses bgSprite, both shop screens use shopBgSprite and
 * the rest use subBgSprite. Enabling starts the menu music and hides all groups.
 */
using UnityEngine;

namespace Snaker
{
    public class MenuUIManager : MonoBehaviour
    {
        public SpriteRenderer bgSR;
        public Sprite bgSprite;
        public Sprite subBgSprite;
        public Sprite shopBgSprite;

        public GameObject luckyBoxesObj;
        public GameObject shopObj;

        public Transform uiManagerTrans;

        void OnEnable()
        {
            Singleton<AudioManager>.Instance.PlayMenuMusic();
            // SendMessage calls the named method on every MonoBehaviour of this GameObject, so the
            // group handlers must live on the same object as this component.
            SendMessage("HideAllUIGroup");
        }
        public void LoadMainMenu()
        {
            SendMessage("ShowUIGroup", "MainMenu");
            // The lucky boxes object is shown only while the player has at least one box.
            luckyBoxesObj.SetActive(GameData.BoxCount > 0);
            bgSR.sprite = bgSprite;
            CheckNickname();
        }
        public void CheckNickname()
        {
            if (string.IsNullOrEmpty(GameData.PlayerName))
            {
                // Uses AddUIGroup rather than ShowUIGroup when no player name is stored.
                SendMessage("AddUIGroup", "Nickname");
            }
        }
        public void LoadSelectLevel()
        {
            SendMessage("ShowUIGroup", "SelectLevel");
            bgSR.sprite = subBgSprite;
        }
        public void LoadChapter(int chapterIndex)
        {
            // The group name is built from the index; for example, chapterIndex 2 shows
            // "Chapter2".
            SendMessage("ShowUIGroup", "Chapter" + chapterIndex);
            bgSR.sprite = subBgSprite;
        }
        public void LoadSkin()
        {
            SendMessage("ShowUIGroup", "Skin");
            bgSR.sprite = subBgSprite;
        }
        public void LoadLuckyBoxes()
        {
            SendMessage("ShowUIGroup", "LuckyBoxes");
            bgSR.sprite = subBgSprite;
        }
        public void LoadHead()
        {
            SendMessage("ShowUIGroup", "Head");
            bgSR.sprite = subBgSprite;
        }
        public void LoadShop()
        {
            SendMessage("ShowUIGroup", "Shop");
            bgSR.sprite = shopBgSprite;
        }
        public void LoadShopFromGame()
        {
            SendMessage("ShowUIGroup", "ShopFromGame");
            bgSR.sprite = shopBgSprite;
        }

    }
}
