/*
 * Runs a lucky-draw box screen. On enable, it resets the tweened parts to their start values and
 * starts a coroutine that shakes the box three times. Player input in Update opens the box, and so
 * does the end of the shake sequence on an object not named "LuckyDraw". Opening rolls a reward
 * for each skin slot, updates GameData, plays the open tweens and schedules hiding the object. The
 * shared hasOpen flag blocks repeated opens and ends running shake loops early.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

namespace CrossyRoad
{
    public class LuckyDrawUIManager : MonoBehaviour
    {
        public Transform boxTrans, downBoxTrans, decorationTrans;

        public TweenMain[] openBoxTm;
        public SkinItemUI[]  skinItems;

        public Image lightImg;

        private bool hasOpen = false;

        private bool firstTime = true;

        void OnEnable()
        {
            hasOpen = false;

            lightImg.color = new Color(1, 1, 1, 0);
            foreach (var tm in openBoxTm)
            {
                // Only tweens whose exact type is TweenPos or TweenScale are reset; subclasses or
                // other tween types keep their current transform.
                if (tm.GetType() == typeof(TweenPos))
                {
                    tm.transform.localPosition = ((TweenPos)tm).from;
                }
                else if (tm.GetType() == typeof(TweenScale))
                {
                    tm.transform.localScale = ((TweenScale)tm).from;
                }
            }

            // Moves the decoration back beside the box on each enable, undoing the reparent done
            // in Open.
            decorationTrans.SetParent(boxTrans.parent);

            StartCoroutine("WaitForOpenBox");
        }

        IEnumerator ShakeBox(Action onFinish = null)
        {
            float t = 0;
            // t grows by 10 per second, so one shake lasts about 0.6 s; PingPong(t, 1) swings
            // between 0 and 1, giving angles from -5 to 5 degrees on X and Z.
            while (t < 6 && !hasOpen)
            {
                boxTrans.localEulerAngles = new Vector3(Mathf.PingPong(t, 1) * 10 - 5.0f, 0, Mathf.PingPong(t, 1) * 10 - 5.0f);
                t += Time.deltaTime * 10;
                yield return 0;
            }

            boxTrans.localEulerAngles = Vector3.zero;

            if (onFinish != null)
            {
                onFinish();
            }
        }

        void Update()
        {
            if (hasOpen == false)
            {
                if (Input.GetKeyDown(KeyCode.Space)
                    || Input.GetButtonDown("Submit")
                    || Input.GetKeyDown(KeyCode.Return)
                    || Input.GetButtonDown("Fire1")
                    )
                {
                    Open();
                }
            }
        }

        void Open()
        {
            float showTime = 2;//成功开启后整体动画显示的时间

            Singleton<AudioManager>.Instance.PlayOK();//成功开启后 菜单音效

            hasOpen = true;

            // Stopping by name works because WaitForOpenBox was started by name; ShakeBox loops
            // already running end themselves once hasOpen is true.
            StopCoroutine("WaitForOpenBox");
            boxTrans.rotation = Quaternion.identity;
            decorationTrans.SetParent(downBoxTrans);

            for (int i = 0; i < skinItems.Length; ++i)
            {
                float chance = UnityEngine.Random.Range(0f, 10f);//随机数：[0，10）
                if (chance < 4)//40%概率开出角色 
                {
                    RoleData roleData = GameData.GetLuckyDrawRole();//根据品质权重返回一个准备开出的角色
                    skinItems[i].SetRoleInLuckyDraw(roleData);//设置UI上开出的角色的预览图片和名字
                    if (GameData.CheckRoleIsOwner(roleData.id))//该角色已经被购买过
                    {
                        GameData.GameCoin += GameData.qualityValue[roleData.quality];//开到已拥有的角色则转化为游戏内货币
                        showTime = 4;//整体UI展示延长时间
                    }
                    else
                    {
                        GameData.AddRole(roleData.id);
                    }
                }
                else//其余60%开出背景或角标
                {
                    HeadPictureData headData = GameData.GetLuckyDrawHead();
                    skinItems[i].SetHeadInLuckyDraw(headData);
                    GameData.AddHead(headData.id);
                }
            }

            foreach (var tm in openBoxTm)
            {
                // On later opens the tweens are rewound with ResetToBeginning before replaying; on
                // the first open they play as they are.
                if (firstTime == false)
                {
                    tm.ResetToBeginning();
                }

                tm.Play();
            }

            firstTime = false;
            // One box is used up per open, whatever the rewards.
            GameData.BoxCount--;

            // The delay is 2 s, or 4 s if any slot gave an already owned role.
            Invoke("HideLuckyDraw", showTime);//整体展示完毕 隐藏UI
        }

        IEnumerator WaitForOpenBox()
        {
            // Three shakes start 1.5 s apart, so the automatic hide or open comes after about 4.5
            // s.
            for (int i = 0; i < 3; ++i)
            {
                StartCoroutine(ShakeBox());

                yield return new WaitForSeconds(1.5f);
            }

            if (this.name == "LuckyDraw")//由“角色”界面中打开幸运宝箱商店时，自动关闭
            {
                HideLuckyDraw();
            }
            else
            {
                Open();
            }
        }

        void HideLuckyDraw()
        {
            gameObject.SetActive(false);
        }
    }
}
