/*
 * Runs a lucky-draw box panel. Enabling it resets the tweens and light, then WaitForOpenBox shakes
 * the box three times, 1.5 seconds apart, and afterwards either hides the panel (when in game) or
 * opens the box itself. Update opens the box on any of several confirm inputs. Open rolls one
 * reward per skin slot, plays the opening tweens, uses up one box and hides the panel after a
 * delay. The hasOpen flag is shared by all of these and stops input and shaking once the box is
 * open.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Snaker
{
    public class LuckyDrawUIManager : MonoBehaviour
    {
        public Transform boxTrans;
        public Transform downBoxTrans;
        public Transform decorationTrans;
        public TweenMain[] openBoxTm;
        public SnakerSkin[] snakerSkins;
        public Text boxStateTxt;
        public Image lightImg;
        public CoinDataUI coinDataUI;

        bool hasOpen = false;
        /// <summary>
        /// Not reset in OnEnable, so it stays false for every open after the first one.
        /// </summary>
        bool firstTime = true;

        private void OnEnable()
        {
            hasOpen = false;
            boxStateTxt.text = "开启宝箱";
            lightImg.color = new Color(1, 1, 1, 0);
            foreach (var tween in openBoxTm)
            {
                if (tween.GetType() == typeof(TweenPos))
                {
                    tween.transform.localPosition = ((TweenPos)tween).from;
                }
                else if (tween.GetType() == typeof(TweenScale))
                {
                    tween.transform.localScale = ((TweenScale)tween).from;
                }
            }
            // Keeps the decoration out from under boxTrans, so it does not rotate while the box
            // shakes. Open moves it under downBoxTrans.
            decorationTrans.SetParent(boxTrans.parent);
            StartCoroutine("WaitForOpenBox");
        }
        IEnumerator ShakeBox(System.Action onFinish = null)
        {
            float t = 0;
            // t grows by 10 per second, so a shake lasts about 0.6 seconds. PingPong(t, 1) * 10 -
            // 5 swings the tilt between -5 and +5 degrees.
            while (t < 6 && !hasOpen)
            {
                boxTrans.localEulerAngles = new Vector3(Mathf.PingPong(t, 1) * 10 - 5, 0, Mathf.PingPong(t, 1) * 10 - 5);
                t += Time.deltaTime * 10;
                yield return 0;
            }
            boxTrans.localEulerAngles = Vector3.zero;
            if (onFinish != null) onFinish();
        }
        void Update()
        {
            if (!hasOpen)
            {
                if (Input.GetKeyDown(KeyCode.Space) || Input.GetButtonDown("Submit") || Input.GetKeyDown(KeyCode.Return) || Input.GetButtonDown("Fire1"))
                {
                    Open();
                }
            }
        }
        void Open()
        {
            float hideDelayTime = 2;
            Singleton<AudioManager>.Instance.PlayOK();
            hasOpen = true;
            // Shakes that are already running are not stopped here. They end on their next frame
            // because hasOpen is now true.
            StopCoroutine("WaitForOpenBox");
            boxTrans.rotation = Quaternion.identity;
            decorationTrans.SetParent(downBoxTrans);
            boxStateTxt.text = "恭喜获得";
            for (int i = 0; i < snakerSkins.Length; i++)
            {
                float r = Random.Range(0, 10F);
                // r is in [0, 10), so about 40% of slots get a snake and the rest get a head.
                if (r < 4)
                {
                    SnakerData snakerData = GameData.GetLuckyDrawSnaker();
                    snakerSkins[i].SetSnakerInLuckyDraw(snakerData);
                    if (GameData.CheckSnakerIsOwner(snakerData.id))//如已拥有
                    {
                        GameData.GameCoin += GameData.qualityValue[snakerData.quality];
                        coinDataUI.UpdateCoin();
                        // A duplicate is paid out in coins by quality, and it lengthens the hide
                        // delay from 2 to 4 seconds.
                        hideDelayTime = 4;
                    }
                    else
                    {
                        GameData.AddSnaker(snakerData.id);
                    }
                }
                else
                {
                    var headData = GameData.GetLuckyDrawHead();
                    snakerSkins[i].SetHeadInLuckyDraw(headData);
                    GameData.AddHead(headData.id);
                }
            }
            foreach (var tween in openBoxTm)
            {
                // Every open except the first rewinds each tween before it plays again.
                if (!firstTime) tween.ResetToBeginning();
                tween.Play();
            }
            firstTime = false;
            GameData.BoxCount--;
            Invoke("HideLuckyDraw", hideDelayTime);
        }
        IEnumerator WaitForOpenBox()
        {
            for (int i = 0; i < 3; i++)
            {
                StartCoroutine(ShakeBox());
                yield return new WaitForSeconds(1.5F);
            }
            // On this path the panel hides without opening, so BoxCount is not decremented.
            if (Singleton<GameManager>.Instance.inGame)
            {
                HideLuckyDraw();
            }
            else
                Open();
        }
        void HideLuckyDraw()
        {
            gameObject.SetActive(false);
        }
    }
}
