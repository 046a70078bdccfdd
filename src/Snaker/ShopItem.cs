/*
 * Shop entry holding a tool id, coin count and price; when enabled it writes the coin amount and
 * the claim label into its two text fields.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Snaker
{
    public class ShopItem : GameObjectCacher
    {
        public string toolId;
        public int count;
        public int price;

        public Text countTxt;
        public Text priceTxt;

        Vector3 normalScale = new Vector3(0.9f, 0.9f, 1f);
        Vector3 selectScale = Vector3.one;

        private void OnEnable()
        {
            Debug.LogError(" -> " + transform.name);
            countTxt.text = string.Format("{0}金币", count.ToString());
            priceTxt.text = string.Format("领取", price.ToString());
        }
    }
}
