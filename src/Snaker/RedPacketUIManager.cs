/*
 * Runs a red-packet lucky-draw popup that pauses the game while it is shown. On enable it resets
 * the visuals and starts WaitForOpenBox, which shakes the box and opens it on its own after three
 * shakes. Update opens it early on a key or button press. Open draws a coin, snake or head reward,
 * plays the opening tweens, then hides the popup and restores time. hasOpen is shared state: it
 * blocks repeat opens and ends any shake still running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Snaker
{
    public class RedPacketUIManager : MonoBehaviour
    {
        public Transform boxTrans;
        public Transform downBoxTrans;
        public Transform decorationTrans;
        public TweenMain[] openBoxTm;
        public SnakerSkin snakerSkin;
        public Text boxStateTxt;
        public Image lightImg;

        private bool hasOpen;
        private bool firstTime = true;

        private void OnEnable()
        {
            // Pausing the game makes every wait here use unscaled time; HideLuckyDraw restores the
            // scale.
            Time.timeScale = 0;
            hasOpen = false;

            boxStateTxt.text = "开启红包";
            lightImg.color = new Color(1, 1, 1, 0);

            // Puts position and scale tweens back at their start values so a reopened popup
            // doesn't begin in its opened pose.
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
            // Moves the decoration out from under boxTrans so it doesn't rotate while the box
            // shakes.
            decorationTrans.SetParent(boxTrans.parent);

            StartCoroutine("WaitForOpenBox");
        }

        private IEnumerator ShakeBox(System.Action onFinish = null)
        {
            var time = 0f;
            // Time advances at ten times unscaled speed, so a shake lasts about 0.6 real seconds.
            // PingPong swings the tilt between -5 and 5 degrees on x and z.
            while (time < 6f && !hasOpen)
            {
                boxTrans.localEulerAngles = new Vector3(Mathf.PingPong(time, 1) * 10 - 5, 0, Mathf.PingPong(time, 1) * 10 - 5);
                time += Time.unscaledDeltaTime * 10;
                yield return 0;
            }
            // Levels the box whether the shake ran out or was cut short by hasOpen.
            boxTrans.localEulerAngles = Vector3.zero;
            if (onFinish != null)
                onFinish();
        }

        private void Update()
        {
            if (!hasOpen)
            {
                if (Input.GetKeyDown(KeyCode.Space) || Input.GetButtonDown("Submit") || Input.GetKeyDown((KeyCode)10) || Input.GetButtonDown("Fire1"))
                {
                    StartCoroutine("Open");
                }
            }
        }

        private IEnumerator Open()
        {
            float hideDelayTime = 2;

            Singleton<AudioManager>.Instance.PlayOK();

            hasOpen = true;
            StopCoroutine("WaitForOpenBox");
            boxTrans.rotation = Quaternion.identity;
            // Parents the decoration under the lower box part so it moves with that part's tweens.
            decorationTrans.SetParent(downBoxTrans);

            boxStateTxt.text = "恭喜获得";

            float random = Random.Range(0, 10f);

            // With values in [0,10), each reward path has fixed odds: about 10% for an item, 4%
            // snake and 6% head, and 90% coins.
            if (random < 1)
            {
                float skinRandom = Random.Range(0, 10f);
                if (skinRandom < 4)
                {
                    SnakerData snakerData = GameData.GetLuckyDrawSnaker();
                    snakerSkin.SetSnakerInLuckyDraw(snakerData);

                    // A snake the player already owns becomes coins by its quality, and the popup
                    // stays up 4 seconds instead of 2.
                    if (GameData.CheckSnakerIsOwner(snakerData.id))
                    {
                        GameData.GameCoin += GameData.qualityValue[snakerData.quality];
                        Singleton<PlayerDataUI>.Instance.UpdateCoin();
                        hideDelayTime = 4;
                    }
                    else
                    {
                        GameData.AddSnaker(snakerData.id);
                    }
                }
                else
                {
                    HeadPictureData data = GameData.GetLuckyDrawHead();
                    snakerSkin.SetHeadInLuckyDraw(data);

                    GameData.AddHead(data.id);
                }
            }
            else
            {
                // Coin odds: 50 with chance 1/9, otherwise 20 with chance 1/3, otherwise 10.
                int coinValue = (Random.Range(0, 9f) < 1 ? 50 : (Random.Range(0, 3f) < 1 ? 20 : 10));
                GameData.GameCoin += coinValue;
                Singleton<PlayerDataUI>.Instance.UpdateCoin();
                snakerSkin.SetCoinInLuckyDraw(coinValue);
            }
            foreach (var tween in openBoxTm)
            {
                // Tweens are reset only after their first play, so later opens replay them from
                // the start.
                if (firstTime == false)
                {
                    tween.ResetToBeginning();
                }
                tween.Play();
            }
            firstTime = false;
            float timeElapsed = 0;
            while (timeElapsed < hideDelayTime)
            {
                timeElapsed += Time.unscaledDeltaTime;
                yield return 0;
            }
            HideLuckyDraw();
        }

        private IEnumerator WaitForOpenBox()
        {
            // Starts three shakes 1.5 seconds apart, then opens the box after 4.5 seconds if
            // nobody pressed a key first.
            for (int i = 0; i < 3; i++)
            {
                StartCoroutine(ShakeBox());
                float time = 0;
                while (time < 1.5f)
                {
                    time += Time.unscaledDeltaTime;
                    yield return 0;
                }
            }
            StartCoroutine("Open");
        }

        private void HideLuckyDraw()
        {
            Time.timeScale = 1;
            gameObject.SetActive(false);
        }
    }
}
