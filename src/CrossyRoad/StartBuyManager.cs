/*
 * Drives the pre-run panel that offers a shield and double experience. On start it waits one
 * frame, then either grants both for free and records that through PlayerPrefsManager, or shows
 * them locked with a 50-coin price. BuyShield and BuyDoubleEXP ask for confirmation, check and
 * deduct coins, and call the same Bought methods as the free path; those methods apply the buff
 * and switch the button to its disabled granted look. StartGame hides the panel and advances the
 * game state one frame later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace CrossyRoad
{
    public class StartBuyManager : MonoBehaviour
    {
        public Button buy1;
        public Button buy2;
        public Text shieldPrice;
        public Text doubleEXPPrice;
        public Image shieldImg;
        public Image doubleEXPImg;
        public Sprite freeBtnBg;
        public Sprite buyBtnBg;
        public GameObject lock1;
        public GameObject lock2;
        public GameObject free1;
        public GameObject free2;

        public GameObject shieldBuff;
        public GameObject doubleEXPBuff;

        Color freeColor = new Color(0.05f, 0.32f, 0.145f, 1);
        Color buyColor = new Color(0.43f, 0.165f, 0.155f, 1);
        string freePrice = "祝福已开启";
        string buyPrice = "50金币购买";
        /// <summary>
        /// True when the stored free-start value is zero or less; read once in Start.
        /// </summary>
        bool freeStartBuy;

        IEnumerator Start()
        {
            freeStartBuy = PlayerPrefsManager.CrossyRoadPrefs.LoadFreeStartBuy() <= 0;
            // Waits one frame before any buff is applied or the panel is set up.
            yield return 0;
            InitStartBuy();
        }

        void InitStartBuy()
        {
            // Free path: both buffs at once, with no coins spent.
            if (freeStartBuy)
            {
                BoughtShield();
                BoughtDoubleEXP();
                PlayerPrefsManager.CrossyRoadPrefs.SaveFreeStartBuy();
            }
            else
            {
                // Paid path: hides the free markers, shows the buy price text and colour, enables
                // the buttons and greys both icons until bought.
                free1.SetActive(false);
                free2.SetActive(false);
                shieldPrice.text = buyPrice;
                shieldPrice.color = buyColor;
                doubleEXPPrice.text = buyPrice;
                doubleEXPPrice.color = buyColor;
                buy1.interactable = true;
                buy2.interactable = true;
                (buy1.targetGraphic as Image).sprite = buyBtnBg;
                (buy2.targetGraphic as Image).sprite = buyBtnBg;
                MaterialManager.SetGrayMat(shieldImg);
                MaterialManager.SetGrayMat(doubleEXPImg);
            }
        }

        /// <summary>
        /// Gives the player a shield and turns the first button into its granted look; making it
        /// non-interactable stops a second purchase.
        /// </summary>
        void BoughtShield()
        {
            Singleton<Player>.Instance.PlayerGetShield();
            lock1.SetActive(false);
            shieldPrice.text = freePrice;
            shieldPrice.color = freeColor;
            (buy1.targetGraphic as Image).sprite = freeBtnBg;
            MaterialManager.SetNormalMat(shieldImg);
            buy1.interactable = false;
            shieldBuff.SetActive(true);
        }

        void BoughtDoubleEXP()
        {
            Singleton<GameCtrl>.Instance.boughtDoubleEXP = true;
            lock2.SetActive(false);
            doubleEXPPrice.text = freePrice;
            doubleEXPPrice.color = freeColor;
            (buy2.targetGraphic as Image).sprite = freeBtnBg;
            MaterialManager.SetNormalMat(doubleEXPImg);
            buy2.interactable = false;
            doubleEXPBuff.SetActive(true);
        }

        /// <summary>
        /// The price of 50 is written out here, in the check and in the deduction, and matches the
        /// text in buyPrice.
        /// </summary>
        public void BuyShield()
        {
            MessageBox.OpenMessageBox(transform.parent.parent, string.Format("确定花费{0}金币购买护盾吗？", 
                    string.Format("<color=#FF5C38FF>{0}</color>", 50)), 2, () => {
                        // Too few coins: offers the shop and leaves both coins and buffs
                        // unchanged.
                        if (GameData.GameCoin < 50)
                        {
                            MessageBox.OpenMessageBox(transform.parent.parent, "金币不足，是否前往金币商店？", 2, () => {
                                Invoke("LoadShop", 0.2f);
                            }, null, 100 * Vector3.up);
                            return;
                        }
                        GameData.GameCoin -= 50;
                        Singleton<PlayerDataUI>.Instance.UpdateCoin();
                        BoughtShield();
                    }, null, 100 * Vector3.up);
        }

        public void BuyDoubleEXP()
        {
            MessageBox.OpenMessageBox(transform.parent.parent, string.Format("确定花费{0}金币购买双倍经验吗？",
                    string.Format("<color=#FF5C38FF>{0}</color>", 50)), 2, () => {
                        if (GameData.GameCoin < 50)
                        {
                            MessageBox.OpenMessageBox(transform.parent.parent, "金币不足，是否前往金币商店？", 2, ()=>{
                                Invoke("LoadShop", 0.2f);
                            }, null, 100 * Vector3.up);
                            return;
                        }
                        GameData.GameCoin -= 50;
                        Singleton<PlayerDataUI>.Instance.UpdateCoin();
                        BoughtDoubleEXP();
                     }, null, 100 * Vector3.up);
        }

        /// <summary>
        /// The coroutine runs on GameCtrl because this object is deactivated on the line before,
        /// and an inactive object cannot run coroutines.
        /// </summary>
        public void StartGame()
        {
            gameObject.SetActive(false);
            Singleton<GameCtrl>.Instance.StartCoroutine(YieldStartGame());
        }

        /// <summary>
        /// Sets static start values on GameManager and reloads the active scene, which ends the
        /// current run.
        /// </summary>
        void LoadShop()
        {
            GameManager.startScene = "Home";
            GameManager.startPage = "ShopFromGame";
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

        /// <summary>
        /// Waits one frame after the panel is hidden, then moves the game state on.
        /// </summary>
        IEnumerator YieldStartGame()
        {
            yield return 0;
            Singleton<GameCtrl>.Instance.gameState.EnterToNextState();
        }
    }
}
