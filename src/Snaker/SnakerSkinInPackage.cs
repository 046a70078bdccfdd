/*
 * Fills one result slot of a package opening with either a snake skin or a coin reward, and
 * animates it in. SetSnaker draws the skin through SetSnakerExterior and colours the name and
 * border by quality. If the player already owns that skin, it starts WaitForShowCoin, which after
 * a pause flips the slot and hands over to SetCoin(SnakerData) to show the coin value instead.
 * SetCoin(int) is a separate path that shows a plain coin slot. OnEnable replays the scale and
 * move tweens each time the slot is shown.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Snaker
{
    public class SnakerSkinInPackage : MonoBehaviour
    {
        public GameObject typeSnakerObj;
        public GameObject typeCoinObj;
        public TweenScale ts;
        public TweenPos tp;
        public float animDelay;
        /// <summary>
        /// Stays false until the first OnEnable, so the tweens are rewound only on later enables.
        /// </summary>
        bool reset = false;

        public GameObject snakerObj;
        public GameObject coinObj;
        public GameObject ownerObj;
        public Image headImg;
        public Image faceImg;
        public Image neckImg;
        public Image bodyImg;
        public Image borderImg;
        public Image borderLineImg;
        public Image coinImg;
        public Text nameTxt;
        public TweenRot tr;

        public Image typeCoinImg;

        void OnEnable()
        {
            if (reset)
            {
                ts.ResetToBeginning();
                tp.ResetToBeginning();
            }

            reset = true;

            // Placing the transforms at the tweens' start values before Play keeps the slot from
            // showing its final pose during animDelay.
            ts.transform.localScale = ts.from;
            ts.delay = animDelay;
            ts.Play();

            tp.transform.localPosition = tp.from;
            tp.delay = animDelay;
            tp.Play();
        }

        public void SetSnaker(SnakerData se)
        {
            typeSnakerObj.SetActive(true);
            typeCoinObj.SetActive(false);

            gameObject.name = se.id;
            SetSnakerExterior(se);
            // Quality 4 gets a dark name colour and every other quality gets white; SetCoin makes
            // the same choice.
            nameTxt.text = string.Format("<color=#{0}>{1}</color>", se.quality == 4 ? "723B22FF" : "FFFFFFFF", se.name);

            // Quality is 1-based here: quality 4 reads element 3 of the border sprite and line
            // colour arrays.
            borderImg.sprite = Singleton<GameManager>.Instance.packageBorderSprites[se.quality - 1];
            borderImg.SetNativeSize();

            borderLineImg.color = Singleton<GameManager>.Instance.packageLineColor[se.quality - 1];

            if (GameData.CheckSnakerIsOwner(se.id))
            {
                ownerObj.SetActive(true);

                StartCoroutine(WaitForShowCoin(se));
            }
            else
            {
                ownerObj.SetActive(false);
            }
        }

        /// <summary>
        /// Uses unscaled delta time, so the sequence runs even while Time.timeScale is 0. After 1
        /// second the rotation tween plays. After another 0.3 seconds the rotation snaps back to
        /// its start angle, the star effect plays on this slot and the slot turns into a coin.
        /// </summary>
        IEnumerator WaitForShowCoin(SnakerData se)
        {
            float time = 0;
            while (time < 1)
            {
                time += Time.unscaledDeltaTime;
                yield return 0;
            }

            tr.ResetToBeginning();
            tr.Play();

            time = 0;
            while (time < 0.3f)
            {
                time += Time.unscaledDeltaTime;
                yield return 0;
            }

            tr.transform.localEulerAngles = tr.from;

            Singleton<EffectManager>.Instance.PlayEffect("StarEffect", transform, Vector3.zero, true);

            SetCoin(se);
        }

        public void SetCoin(SnakerData se)
        {
            ownerObj.SetActive(false);

            snakerObj.SetActive(false);
            coinObj.SetActive(true);
            // Unlike the sprite arrays, qualityValue is indexed with quality itself, not quality -
            // 1.
            nameTxt.text = string.Format("<color=#{0}>金币：{1}</color>", se.quality == 4 ? "723B22FF" : "FFFFFFFF", GameData.qualityValue[se.quality]);
            coinImg.sprite = Singleton<GameManager>.Instance.qulityCoins[se.quality - 1];
            coinImg.SetNativeSize();
        }

        public void SetCoin(int packageIndex)
        {
            typeSnakerObj.SetActive(false);
            typeCoinObj.SetActive(true);

            // Picks the coin sprite one past packageIndex: packageIndex 0 shows element 1.
            typeCoinImg.sprite = Singleton<GameManager>.Instance.qulityCoins[packageIndex + 1];
            typeCoinImg.SetNativeSize();
        }

        void SetSnakerExterior(SnakerData se)
        {
            coinObj.SetActive(false);
            snakerObj.SetActive(true);

            // Colours go back to white first because the tint branches below run only when
            // addColor is set, and the slot may have held another skin before.
            headImg.color = Color.white;
            neckImg.color = Color.white;
            bodyImg.color = Color.white;

            // Without a head sprite, the head is built from the second body segment tinted with
            // bodyColor2, plus an optional face overlay.
            if (se.headSprite == null)
            {
                headImg.sprite = se.body2;
                headImg.SetNativeSize();
                headImg.color = se.bodyColor2;

                if (se.faceSprite != null)
                {
                    faceImg.sprite = se.faceSprite;
                    faceImg.SetNativeSize();
                    faceImg.enabled = true;
                }
                else
                {
                    faceImg.enabled = false;
                }
            }
            else
            {
                headImg.sprite = se.headSprite;
                headImg.SetNativeSize();
                faceImg.enabled = false;
            }

            // Without a neck sprite, the neck and body use body1 and body2; with one, the body
            // uses body1.
            if (se.neckSprite == null)
            {
                neckImg.sprite = se.body1;
                neckImg.SetNativeSize();

                if (se.addColor)
                {
                    neckImg.color = se.bodyColor1;
                }

                bodyImg.sprite = se.body2;
                bodyImg.SetNativeSize();

                if (se.addColor)
                {
                    bodyImg.color = se.bodyColor2;
                }
            }
            else
            {
                neckImg.sprite = se.neckSprite;
                neckImg.SetNativeSize();
                bodyImg.sprite = se.body1;
                bodyImg.SetNativeSize();

                if (se.addColor)
                {
                    bodyImg.color = se.bodyColor1;
                }
            }

            // When reached from SetSnaker, this sprite is replaced right afterwards by the package
            // border.
            borderImg.sprite = Singleton<GameManager>.Instance.borderSprites[se.quality - 1];

            headImg.transform.localPosition = new Vector3(se.headOffset.x, se.headOffset.y, 0);
            neckImg.transform.localPosition = new Vector3(se.neckOffset.x, se.neckOffset.y, 0);
            bodyImg.transform.localPosition = new Vector3(se.bodyOffset.x, se.bodyOffset.y, 0);
        }
    }
}
