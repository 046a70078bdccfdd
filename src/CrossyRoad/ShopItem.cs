/*
 * A shop entry holding a purchase tool id, the coins it grants and its price. Each time it is
 * enabled it writes the coin count and price into its two labels.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CrossyRoad
{
    public class ShopItem : GameObjectCacher
    {
        public string toolId;
        public int count;
        public int price;
        public Text countTxt;
        public Text priceTxt;

        private Vector3 normalScale = new Vector3(0.9f, 0.9f, 1.0f);
        private Vector3 selectScale = Vector3.one;

        void OnEnable()
        {
            countTxt.text = string.Format("{0}金币", count.ToString());
            priceTxt.text = string.Format("￥{0}", price.ToString());
        }
    }
}
