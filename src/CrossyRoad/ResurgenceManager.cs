/*
 * Handles reviving the player after a loss. The price depends on how many revives have already
 * happened: the first is free, odd counts cost 20 game coins after a confirmation box, and even
 * counts go through a platform purchase. BuyResurgence picks the path, and each path ends in
 * ApplyResurgence, which resumes play and advances the count so UpdatePriceText can show the next
 * price.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;

namespace CrossyRoad
{
    public class ResurgenceManager : MonoBehaviour
    {
        public GameObject firstSelected;
        public Text priceTxt;
        private string dialogueString = string.Empty;
        /// <summary>
        /// Static, so one count is shared by every instance. For example, 0 means free, 1 or 3
        /// means coins, and 2 or 4 means purchase.
        /// </summary>
        private static int ResurgenceCount = 0;

        private IEnumerator Start()
        {
            UpdatePriceText();
            yield return null;
            EventSystem.current.SetSelectedGameObject(firstSelected);
        }

        public void BuyResurgence()
        {
            if (ResurgenceCount == 0) {
                ApplyResurgence();
            } else if (ResurgenceCount % 2 == 1) {
                MessageBox.OpenMessageBox(transform, dialogueString, 2, () => {
                    if (GameData.GameCoin < 20) {
                        MessageBox.OpenMessageBox(transform.parent, "金币不足", 1);
                        return;
                    }

                    // Coins are deducted only after the balance check above, so a short balance is
                    // never charged.
                    GameData.GameCoin -= 20;
                    Singleton<PlayerDataUI>.Instance.UpdateCoin();
                    ApplyResurgence();
                }, null);
            } else {
                Singleton<AndroidSDKManager>.Instance.Buy("TOOL9", ApplyResurgence);
            }
        }

        public void ApplyResurgence()
        {
            gameObject.SetActive(false);
            Singleton<GameCtrl>.Instance.ufo.gameObject.SetActive(false);
            Singleton<GameCtrl>.Instance.gameState.CurState = PublicDefinitions.GameStateClass.GameState.PLAYING;
            Singleton<Player>.Instance.PlayerResurgence();
            // The count is incremented before UpdatePriceText, so the label always shows the price
            // of the next revive.
            ++ResurgenceCount;
            UpdatePriceText();
        }

        public void UpdatePriceText()
        {
            if (ResurgenceCount == 0) {
                priceTxt.text = "免费复活";
                dialogueString = string.Empty;
            } else if (ResurgenceCount % 2 == 1) {
                priceTxt.text = "花费20金币复活";
                dialogueString = string.Format("确定花费{0}金币复活吗？", string.Format("<color=#FF5C38FF>{0}</color>", 20));
            } else {
                priceTxt.text = "花费1元复活";
                dialogueString = string.Format("确定花费{0}元复活吗？", string.Format("<color=#FF5C38FF>{0}</color>", 1));
            }
        }
    }
}
