/*
 * Runs a red-packet lucky-draw popup that pauses the game while it is shown. On enable it resets
 * the visuals and starts WaitForOpenBox, which shakes the box three times and then opens it by
 * itself, unless an input caught in Update opens it first. Open rolls the reward, credits it
 * through GameData, plays the opening tweens, waits, and then hides the panel and restores the
 * time scale. Every wait uses unscaled time because timeScale stays zero the whole time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CrossyRoad {
    public class RedPacketUIManager : MonoBehaviour {

        public Transform boxTrans;

        public Transform downBoxTrans;

        public Transform decorationTrans;

        public TweenMain[] openBoxTm;

        public SkinItemUI skinItem;

        public Text boxStateTxt;

        public Image lightImg;

        bool hasOpen = false;

        public Image packageImg;

        public Sprite normalSp;

        public Sprite openSp;

        bool firstTime = true;

        void OnEnable () {
            // Because of this pause, every timing loop here must count Time.unscaledDeltaTime.
            Time.timeScale = 0;
            hasOpen = false;
            boxStateTxt.text = "开启红包";
            lightImg.color = new Color (1f, 1f, 1f, 0f);
            packageImg.sprite = normalSp;
            packageImg.SetNativeSize ();
            // Only TweenPos and TweenScale targets are put back at their start values; other tween
            // types keep their last state.
            foreach (var tween in openBoxTm) {
                if (tween.GetType () == typeof (TweenPos)) {
                    tween.transform.localPosition = ((TweenPos) tween).from;
                } else if (tween.GetType () == typeof (TweenScale)) {
                    tween.transform.localScale = ((TweenScale) tween).from;
                }
            }
            // The decoration is detached from the box while it shakes; Open moves it under the
            // lower box part.
            decorationTrans.SetParent (boxTrans.parent);
            StartCoroutine ("WaitForOpenBox");
        }

        IEnumerator ShakeBox (Action onFinish = null) {
            float t = 0;
            // t advances 10 per real second, so one shake lasts about 0.6 s, tilting x and z
            // between -5 and +5 degrees.
            while (t < 6 && !hasOpen) {
                boxTrans.localEulerAngles =
                    new Vector3 (Mathf.PingPong (t, 1) * 10 - 5, 0f, Mathf.PingPong (t, 1) * 10 - 5);
                t += Time.unscaledDeltaTime * 10f;
                yield return 0;
            }
            boxTrans.localEulerAngles = Vector3.zero;
            if (onFinish != null)
                onFinish ();
        }

        void Update () {
            // hasOpen blocks a second Open once the draw has started, whether it came from input
            // or from the automatic timer.
            if (!hasOpen) {
                if (Input.GetKeyDown (KeyCode.Space) || Input.GetButtonDown ("Submit") ||
                    Input.GetKeyDown ((KeyCode) 10) || Input.GetButtonDown ("Fire1")) {
                    StartCoroutine ("Open");
                }
            }
        }

        IEnumerator Open () {
            float showTime = 2f;

            Singleton<AudioManager>.Instance.PlayOK ();
            // Set before anything else so the running shake loop and Update stop at once.
            hasOpen = true;
            StopCoroutine ("WaitForOpenBox");
            boxTrans.rotation = Quaternion.identity;
            decorationTrans.SetParent (downBoxTrans);
            boxStateTxt.text = "恭喜获得";
            packageImg.sprite = openSp;
            packageImg.SetNativeSize ();
            // Ten percent of draws give an item; within that branch, 40% give a role and 60% give
            // a head.
            var chance = UnityEngine.Random.Range (0f, 10f);
            if (chance < 1) {
                float roleChance = UnityEngine.Random.Range (0f, 10f);
                if (roleChance < 4) {
                    var role = GameData.GetLuckyDrawRole ();
                    skinItem.SetRoleInLuckyDraw (role);
                    // A role the player already owns is turned into coins by its quality and shown
                    // longer, 4 s instead of 2.
                    if (GameData.CheckRoleIsOwner (role.id)) {
                        GameData.GameCoin += GameData.qualityValue[role.quality];
                        Singleton<PlayerDataUI>.Instance.UpdateCoin ();
                        showTime = 4f;
                    } else {
                        GameData.AddRole (role.id);
                    }
                } else {
                    var head = GameData.GetLuckyDrawHead ();
                    skinItem.SetHeadInLuckyDraw (head);
                    GameData.AddHead (head.id);
                }
            } else {
                // Gives 50 coins with chance 1/9, otherwise 20 with chance 1/3, else 10, so about
                // 11%, 30% and 59% of coin draws.
                var exchangeNum = UnityEngine.Random.Range (0f, 9f) < 1 ? 50 : (UnityEngine.Random.Range (0f, 3f) < 1 ? 20 : 10);
                GameData.GameCoin += exchangeNum;
                Singleton<PlayerDataUI>.Instance.UpdateCoin ();
                skinItem.SetCoinInLuckyDraw (exchangeNum);
            }
            foreach (var tween in openBoxTm) {
                // On the first play the tweens start from their beginning; later openings rewind
                // them first.
                if (!firstTime) {
                    tween.ResetToBeginning ();
                }
                tween.Play ();
            }
            firstTime = false;
            var elapsed = 0f;
            while (elapsed < showTime) {
                elapsed += Time.unscaledDeltaTime;
                yield return 0;
            }
            HideLuckyDraw ();
        }

        IEnumerator WaitForOpenBox () {
            int shakeCount = 0;
            // Three shakes, each followed by a 1.5 s wait, so the box opens by itself after about
            // 4.5 s.
            while (shakeCount < 3) {
                StartCoroutine (ShakeBox ());
                var elapsed = 0f;
                while (elapsed < 1.5f) {
                    elapsed += Time.unscaledDeltaTime;
                    yield return 0;
                }
                shakeCount++;
            }
            StartCoroutine ("Open");
        }

        void HideLuckyDraw () {
            // Restores normal game speed before the panel is deactivated, which also stops its
            // coroutines.
            Time.timeScale = 1;
            gameObject.SetActive (false);
        }
    }
}
