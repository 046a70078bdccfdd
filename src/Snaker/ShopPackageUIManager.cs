/*
 * Runs a shop package reveal on unscaled time, so it still works while the game is paused. Each
 * time the object is enabled, it resets the box tweens, shakes the box for half a second, then
 * opens it and shows the entries of GameData.rewardSnakerList in the skin slots. Rewards the
 * player already owns are turned into coins, and new ones are added. After a wait that grows when
 * coins were granted, the object hides itself and restores the UI selection it cleared on enable.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Snaker
{
    public class ShopPackageUIManager : MonoBehaviour
    {
        public Transform boxTrans;
        public Transform downBoxTrans;
        public Transform decorationTrans;
        public TweenMain[] openBoxTm;
        public SnakerSkinInPackage[] skins;
        public Image lightImg;

        /// <summary>
        /// When false, tweens are rewound before playing, so every open after the first starts from
        /// the beginning.
        /// </summary>
        private bool firstTime = true;
        private bool hasOpen;
        GameObject currentSelectObj;
        public CoinDataUI coinDataUI;

        void OnEnable()
        {
            Debug.LogError(" -> " + transform.name);
            hasOpen = false;
            lightImg.color = new Color(1, 1, 1, 0);
            foreach (var tween in openBoxTm)
            {
                if(tween.GetType() == typeof(TweenPos))
                {
                    tween.transform.localPosition = (tween as TweenPos).from;
                }
                else if(tween.GetType() == typeof(TweenScale))
                {
                    tween.transform.localScale = (tween as TweenScale).from;
                }
            }
            // Makes the decoration a sibling of the box so the shake does not rotate it. Open
            // moves it under downBoxTrans.
            decorationTrans.SetParent(boxTrans.parent);

            // Started by name so that Open can stop it with StopCoroutine by the same name.
            StartCoroutine("WaitForOpenBox");
            // After a 0.1 second delay, the current UI selection is saved and cleared; Hide puts
            // it back.
            Invoke("SetSelectObj", 0.1f);
        }

        void SetSelectObj()
        {
            currentSelectObj = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
        }

        IEnumerator ShakeBox(System.Action onFinish = null)
        {
            float time = 0;
            while (time < 6 && !hasOpen)
            {
                // PingPong gives 0 to 1, so both angles swing between -5 and 5 degrees. Because
                // time advances ten times faster than real time, one full swing takes 0.2 seconds.
                boxTrans.localEulerAngles = new Vector3(Mathf.PingPong(time, 1) * 10 - 5, 0, Mathf.PingPong(time, 1) * 10 - 5);
                time += Time.unscaledDeltaTime*10;
                yield return 0;
            }
            // Open sets hasOpen at 0.5 seconds, which ends this loop before its 0.6 second limit,
            // so the box comes to rest at zero rotation.
            boxTrans.localEulerAngles = Vector3.zero;
            if(onFinish != null)
                onFinish();
        }

        IEnumerator Open()
        {
            Debug.LogError(" -----> " + transform.name);
            float waitTime = 2;
            Singleton<AudioManager>.Instance.PlayOK();
            hasOpen = true;
            StopCoroutine("WaitForOpenBox");
            boxTrans.rotation = Quaternion.identity;
            decorationTrans.SetParent(downBoxTrans);
            // A single reward uses the middle slots: slot 1 shows quality minus 3 (quality 5 gives
            // 2) and slot 2 shows the skin. Any other count reads entries 0 to 2.
            if(GameData.rewardSnakerList.Count == 1)
            {
                skins[0].gameObject.SetActive(false);
                skins[3].gameObject.SetActive(false);
                skins[1].animDelay = 0.1f;
                skins[1].gameObject.SetActive(true);
                skins[1].SetCoin(GameData.rewardSnakerList[0].quality - 3);
                skins[2].animDelay = 0.2f;
                skins[2].gameObject.SetActive(true);
                skins[2].SetSnaker(GameData.rewardSnakerList[0]);
                if(GameData.CheckSnakerIsOwner(GameData.rewardSnakerList[0].id))
                {
                    // An owned reward pays qualityValue for its quality and lengthens the wait so
                    // the coin update can be seen.
                    GameData.GameCoin += GameData.qualityValue[GameData.rewardSnakerList[0].quality];
                    coinDataUI.UpdateCoin();
                    waitTime = 4;
                }
                else
                {
                    GameData.AddSnaker(GameData.rewardSnakerList[0].id);
                }
            }
            else
            {
                waitTime = 3;
                skins[0].animDelay = 0.1f;
                skins[0].gameObject.SetActive(true);
                skins[0].SetCoin(2);
                for (int i = 1; i < 4; i++)
                {
                    skins[i].animDelay = 0.1f * (i+1);
                    skins[i].gameObject.SetActive(true);
                    skins[i].SetSnaker(GameData.rewardSnakerList[i - 1]);
                    if (GameData.CheckSnakerIsOwner(GameData.rewardSnakerList[i - 1].id))
                    {
                        GameData.GameCoin += GameData.qualityValue[GameData.rewardSnakerList[i - 1].quality];
                        coinDataUI.UpdateCoin();
                        waitTime = 5;
                    }
                    else
                    {
                        GameData.AddSnaker(GameData.rewardSnakerList[i - 1].id);
                    }
                }
            }
            // Cleared so the next open cannot grant the same rewards again.
            GameData.rewardSnakerList.Clear();
            foreach (var tween in openBoxTm)
            {
                if (!firstTime)
                    tween.ResetToBeginning();
                tween.Play();
            }
            firstTime = false;
            var time = 0f;
            while (time < waitTime)
            {
                time += Time.unscaledDeltaTime;

                yield return 0;
            }
            Hide();
        }

        IEnumerator WaitForOpenBox()
        {
            // The loop runs once: one shake, then a 0.5 second wait before opening.
            for (int i = 0; i < 1; i++)
            {
                StartCoroutine(ShakeBox());
                var t = 0f;
                while (t < 0.5f)
                {
                    t += Time.unscaledDeltaTime;
                    yield return 0;

                }
            }
            
            
            StartCoroutine("Open");
        }

        void Hide()
        {
            // Deactivating the object also stops its running coroutines.
            gameObject.SetActive(false);
            foreach (var item in skins)
            {
                item.gameObject.SetActive(false);
            }
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(currentSelectObj);
        }
    }

}
