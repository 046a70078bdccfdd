/*
 * Starts coin purchases through the Android SDK manager and reports success, failure or cancel in
 * a message box placed under this object's grandparent.
 */
using UnityEngine;

namespace CrossyRoad
{
    public class ShopUIManager : MonoBehaviour
    {
        public ShopItem[] shopItems;
        /// <summary>
        /// Set by Buy and read by the pay callbacks, so a result is credited to whichever item was
        /// bought most recently.
        /// </summary>
        private int currentCount;

        public void Buy(int index)
        {
            currentCount = index;
            Singleton<AndroidSDKManager>.Instance.Buy(shopItems[currentCount].toolId,
                PaySuccess,
                PayFail,
                PayCancel);
        }

        private void PaySuccess()
        {
            GameData.GameCoin += shopItems[currentCount].count;
            MessageBox.OpenMessageBox(transform.parent.parent, string.Format("成功购买{0}金币！", shopItems[currentCount].count), 1, () => { return; }, null);
        }

        private void PayFail()
        {
            MessageBox.OpenMessageBox(transform.parent.parent, "购买失败！", 1, () => { return; }, null);
        }

        private void PayCancel()
        {
            MessageBox.OpenMessageBox(transform.parent.parent, "支付取消！", 1, () => { return; }, null);
        }
    }
}
