/*
 * Starts in-app purchases through AndroidSDKManager and applies the rewards when a purchase
 * succeeds. The SDK's callbacks take no arguments, so currentCount records which item or package
 * was bought before the purchase starts, and the success handler reads it back. Each result is
 * reported through a MessageBox on the grandparent transform. For package purchases, closing that
 * box also refreshes the coin and strength displays.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

namespace Snaker
{
    public class ShopUIManager : MonoBehaviour
    {
        public ShopItem[] shopItems;

        /// <summary>
        /// Index shared between the purchase call and its later success callback. Values 0 and up
        /// select shopItems, while 5–7 select packages; a second purchase started before the first
        /// returns overwrites it.
        /// </summary>
        int currentCount;

        public Color[] lightColors;

        public Image[] lightSprites;

        public CoinDataUI coinDataUI;
        public StrengthDataUI strengthDataUI;

        public void Buy(int index)
        {
            currentCount = index;
            // The reward amount is not captured here; PaySuccess reads shopItems[currentCount]
            // when the SDK reports success.
            Singleton<AndroidSDKManager>.Instance.Buy(shopItems[currentCount].toolId, PaySuccess, PayFail, PayCancel);
        }

        public void BuyPackage(int index)
        {
            // Package index 1, 2 or 3 becomes 5, 6 or 7, matching the cases in PackagePaySuccess.
            // Any other index starts no purchase but still changes currentCount.
            currentCount = 4 + index;
            switch (index)
            {
                case 1:
                    Singleton<AndroidSDKManager>.Instance.Buy("TOOL6", PackagePaySuccess, PayFail, PayCancel);
                    break;
                case 2:
                    Singleton<AndroidSDKManager>.Instance.Buy("TOOL7", PackagePaySuccess, PayFail, PayCancel);
                    break;
                case 3:
                    Singleton<AndroidSDKManager>.Instance.Buy("TOOL8", PackagePaySuccess, PayFail, PayCancel);
                    break;
            }
        }

        void PaySuccess()
        {
            // Coins are added before the message box opens; the closing callback only refreshes
            // the coin display.
            GameData.GameCoin += shopItems[currentCount].count;
            MessageBox.OpenMessageBox(transform.parent.parent, string.Format("成功购买{0}金币！", shopItems[currentCount].count), 1, () =>
            {
                coinDataUI.UpdateCoin();
            }, null);
        }

        void PackagePaySuccess()
        {
            switch (currentCount)
            {
                case 5:
                    GameData.GameCoin += 50;
                    // Each package replaces rewardSnakerList with a new list holding only this
                    // purchase's random skins. RandomSnaker is called with 3 for this package and
                    // 4 for the other two.
                    GameData.rewardSnakerList = new List<SnakerData>();
                    GameData.rewardSnakerList.Add(GameData.RandomSnaker(3));
                    GameData.Strength += 5;
                    MessageBox.OpenMessageBox(transform.parent.parent, "您已获得50金币和1个紫色皮肤+5点体力", 1, () =>
                    {
                        // On close, the menu manager's AddUIGroup is called by name through
                        // SendMessage with "ShopPackage", and then both counters are redrawn.
                        Singleton<GameManager>.Instance.menuUIManager.SendMessage("AddUIGroup", "ShopPackage");
                        coinDataUI.UpdateCoin();
                        strengthDataUI.UpdateStrength();
                    }, null);

                    break;
                case 6:
                    GameData.GameCoin += 500;
                    GameData.rewardSnakerList = new List<SnakerData>();
                    GameData.rewardSnakerList.Add(GameData.RandomSnaker(4));
                    // The stored limit is parsed, extended by one day, and written back with
                    // ToString, so it must stay in a format DateTime.Parse accepts.
                    DateTime limt1 = DateTime.Parse(GameData.EndlessTimeLimt);
                    DateTime newLimt1 = limt1.AddDays(1);
                    GameData.EndlessTimeLimt = newLimt1.ToString();
                    MessageBox.OpenMessageBox(transform.parent.parent, "您已获得500金币和1个橙色皮肤+无限体力(1天)", 1, () =>
                    {
                        Singleton<GameManager>.Instance.menuUIManager.SendMessage("AddUIGroup", "ShopPackage");
                        coinDataUI.UpdateCoin();
                        strengthDataUI.UpdateStrength();
                    }, null);
                    break;
                case 7:
                    GameData.GameCoin += 1500;
                    GameData.rewardSnakerList = new List<SnakerData>();
                    for (int i = 0; i < 3; i++)
                    {
                        GameData.rewardSnakerList.Add(GameData.RandomSnaker(4));
                    }
                    DateTime limt2 = DateTime.Parse(GameData.EndlessTimeLimt);
                    DateTime newLimt2 = limt2.AddDays(2);
                    GameData.EndlessTimeLimt = newLimt2.ToString();
                    MessageBox.OpenMessageBox(transform.parent.parent, "您已获得1500金币和3个橙色皮肤+无限体力(2天)", 1, () =>
                    {
                        Singleton<GameManager>.Instance.menuUIManager.SendMessage("AddUIGroup", "ShopPackage");
                        coinDataUI.UpdateCoin();
                        strengthDataUI.UpdateStrength();
                    }, null);
                    break;
            }
        }

        /// <summary>
        /// Failure and cancel only inform the player; their close callbacks are empty, and
        /// currentCount is left unchanged.
        /// </summary>
        void PayFail()
        {
            MessageBox.OpenMessageBox(transform.parent.parent, "购买失败！", 1, () =>
            {

            }, null);
        }

        void PayCancel()
        {
            MessageBox.OpenMessageBox(transform.parent.parent, "支付取消！", 1, () =>
            {

            }, null);
        }

        private void OnDisable()
        {
        }
    }
}
