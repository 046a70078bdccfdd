/*
 * Drives one cell used in the skin list, the head list and lucky-draw results. It shows a skin, a
 * head picture or a coin reward by toggling snakerObj, headObj and coinObj. The Init methods store
 * the owning group, the data and two callbacks, then render. The InSkin methods draw owned items
 * with normal materials and locked or unowned ones with gray. Rendering renames the GameObject to
 * the item id, which SelectSnaker, SelectHead and OnSelectedGameObject later read back as the id.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Snaker
{
    public class SnakerSkin : MonoBehaviour
    {
        public Button button;

        public GameObject headObj;
        public GameObject snakerObj;
        public GameObject coinObj;
        public GameObject newObj;
        public GameObject lockObj;

        public Image headImg;
        public Image faceImg;
        public Image neckImg;
        public Image bodyImg;
        public Image borderImg;
        public Image bgImg;
        public Image headPicImg;
        public Image coinImg;

        public Text stateTxt;
        public Text nameTxt;
        public Text priceTxt;

        public SnakerData snakerData;
        public HeadPictureData headData;
        public SkinGroupUI skinGroup;

        /// <summary>
        /// onSelect fires from OnSelectedGameObject and onclick from Click; either may be null, and
        /// both forwarders then do nothing.
        /// </summary>
        public Action<SnakerSkin> onSelect;
        public Action<SnakerSkin> onclick;

        /// <summary>
        /// Rotation tween played by WaitForShowCoin; its from angle is where the cell is snapped
        /// back to afterwards.
        /// </summary>
        public UnityEngine.UI.TweenRot tr;

        /// <summary>
        /// Stores the data before rendering, since the callbacks later read snakerData and
        /// skinGroup from this cell.
        /// </summary>
        public void InitSnakerInSkin(SkinGroupUI _skinGroup, SnakerData _snakerData, Action<SnakerSkin> _onSelect, Action<SnakerSkin> _onClick)
        {
            skinGroup = _skinGroup;
            snakerData = _snakerData;
            onSelect = _onSelect;
            onclick = _onClick;
            SetSnakerInSkin(snakerData);
        }

        public void InitHeadInSkin(SkinGroupUI _skinGroup, HeadPictureData _headData, Action<SnakerSkin> _onSelect, Action<SnakerSkin> _onClick)
        {
            skinGroup = _skinGroup;
            headData = _headData;
            onSelect = _onSelect;
            onclick = _onClick;
            SetHeadInSkin(headData);
        }

        /// <summary>
        /// Owned skins get the status label, a name color by quality and normal materials. Unowned
        /// ones get the lock, a price from qualityPrice[quality] and gray materials.
        /// </summary>
        public void SetSnakerInSkin(SnakerData se)
        {
            // The GameObject name becomes the skin id; SelectSnaker and OnSelectedGameObject use
            // it as the lookup key.
            name = se.id;
            SetSnakerExterior(se);
            if (GameData.CheckSnakerIsOwner(se.id))  // 已经获得
            {
                lockObj.SetActive(false);
                stateTxt.gameObject.SetActive(true);
                if (se.id.Equals(GameData.CurrentSnaker))
                {
                    stateTxt.text = string.Format("<color=#FF5232FF>{0}</color>", "使用中");
                    // For the equipped skin, EventSelect runs 0.02 s later. Invoke finds it by
                    // name, so renaming EventSelect breaks this call silently.
                    Invoke("EventSelect", 0.02f);
                }
                else
                {
                    stateTxt.text = string.Format("<color=#145002FF>{0}</color>", "已获得");
                }

                // Qualities 1–4 each have a name color; any other value leaves nameTxt as it was.
                switch (se.quality)
                {
                    case 1:
                        nameTxt.text = string.Format("<color=#654434FF>{0}</color>", se.name);
                        break;
                    case 2:
                        nameTxt.text = string.Format("<color=#1e5a89>{0}</color>", se.name);
                        break;
                    case 3:
                        nameTxt.text = string.Format("<color=#932491>{0}</color>", se.name);
                        break;
                    case 4:
                        nameTxt.text = string.Format("<color=#9a2913>{0}</color>", se.name);
                        break;
                }
                MaterialManager.SetNormalMat(headImg);
                MaterialManager.SetNormalMat(faceImg);
                MaterialManager.SetNormalMat(neckImg);
                MaterialManager.SetNormalMat(bodyImg);
                MaterialManager.SetNormalMat(borderImg);
                MaterialManager.SetNormalMat(bgImg);
            }
            else
            {
                lockObj.SetActive(true);
                stateTxt.gameObject.SetActive(false);
                priceTxt.text = string.Format("{0}金币", GameData.qualityPrice[se.quality].ToString());
                nameTxt.text = string.Format("<color=#686766FF>{0}</color>", se.name);
                MaterialManager.SetGrayMat(headImg);
                MaterialManager.SetGrayMat(faceImg);
                MaterialManager.SetGrayMat(neckImg);
                MaterialManager.SetGrayMat(bodyImg);
                MaterialManager.SetGrayMat(borderImg);
                MaterialManager.SetGrayMat(bgImg);
            }

            // The badge follows the stored new-gain flag; OnSelectedGameObject clears both.
            newObj.SetActive(GameData.CheckIsNewGain(se.id));
        }

        /// <summary>
        /// SetHeadInSkin always hides the lock. Unowned heads keep the status label with gray text
        /// and gray materials. button.interactable is set true for owned heads and left unchanged
        /// otherwise.
        /// </summary>
        public void SetHeadInSkin(HeadPictureData hp)
        {
            lockObj.SetActive(false);
            stateTxt.gameObject.SetActive(true);
            name = hp.id;
            SetHeadExterior(hp);

            if (GameData.CheckHeadIsOwner(hp.id)) // 已经获得
            {
                button.interactable = true;
                if (hp.id.Equals(GameData.CurrentHead))
                {
                    stateTxt.text = string.Format("<color=#FF5232FF>{0}</color>", "使用中");
                    Invoke("EventSelect", 0.02f);
                }
                else
                {
                    stateTxt.text = string.Format("<color=#145002FF>{0}</color>", "已获得");
                }
                nameTxt.text = string.Format("<color=#654434FF>{0}</color>", hp.name);
                MaterialManager.SetNormalMat(headPicImg);
                MaterialManager.SetNormalMat(borderImg);
                MaterialManager.SetNormalMat(bgImg);
            }
            else
            {
                stateTxt.text = string.Format("<color=#686766FF>{0}</color>", "未获得");
                nameTxt.text = string.Format("<color=#686766FF>{0}</color>", hp.name);
                MaterialManager.SetGrayMat(headPicImg);
                MaterialManager.SetGrayMat(borderImg);
                MaterialManager.SetGrayMat(bgImg);
            }
            newObj.SetActive(GameData.CheckIsNewGain(hp.id));
        }

        /// <summary>
        /// Shows a drawn skin with its quality-colored name and no status label. A skin the player
        /// already owns shows the lock and is then turned into a coin reward by WaitForShowCoin. A
        /// skin not yet owned shows no lock.
        /// </summary>
        public void SetSnakerInLuckyDraw(SnakerData se)
        {
            name = se.id;
            SetSnakerExterior(se);
            switch (se.quality)
            {
                case 1:
                    nameTxt.text = string.Format("<color=#654434FF>{0}</color>", se.name);
                    break;
                case 2:
                    nameTxt.text = string.Format("<color=#1e5a89>{0}</color>", se.name);
                    break;
                case 3:
                    nameTxt.text = string.Format("<color=#932491>{0}</color>", se.name);
                    break;
                case 4:
                    nameTxt.text = string.Format("<color=#9a2913>{0}</color>", se.name);
                    break;
            }

            if (GameData.CheckSnakerIsOwner(se.id))
            {
                lockObj.SetActive(true);
                StartCoroutine(WaitForShowCoin(se));
            }
            else
            {
                lockObj.SetActive(false);
            }
        }

        /// <summary>
        /// Counts unscaled delta time, so the sequence also runs while Time.timeScale is 0. Each
        /// yield of 0 waits one frame. After about one second it restarts the rotation tween and
        /// waits 0.3 s more. It then snaps the rotation back to the tween's start angle, plays the
        /// star effect on this cell and switches to the coin view.
        /// </summary>
        IEnumerator WaitForShowCoin(SnakerData se)
        {
            float i = 0;
            while (i < 1)
            {
                i += Time.unscaledDeltaTime;
                yield return 0;
            }

            tr.ResetToBeginning();
            tr.Play();

            i = 0;
            while (i < 0.3f)
            {
                i += Time.unscaledDeltaTime;
                yield return 0;
            }

            tr.transform.localEulerAngles = tr.from;
            EffectManager.Instance.PlayEffect("StarEffect", transform, Vector3.zero, true);
            SetCoinInLuckyDraw(se);
        }

        /// <summary>
        /// Head results show the plain name without color markup and never the lock.
        /// </summary>
        public void SetHeadInLuckyDraw(HeadPictureData hp)
        {
            name = hp.id;
            SetHeadExterior(hp);
            nameTxt.text = hp.name;
            lockObj.SetActive(false);
        }

        /// <summary>
        /// The coin amount comes from qualityValue[quality] and the sprite from qulityCoins[quality
        /// − 1]. Quality 2, for example, reads qualityValue[2] and qulityCoins[1].
        /// </summary>
        public void SetCoinInLuckyDraw(SnakerData se)
        {
            switch (se.quality)
            {
                case 1:
                    nameTxt.text = string.Format("<color=#654434FF>金币：{0}</color>", GameData.qualityValue[se.quality]);
                    break;
                case 2:
                    nameTxt.text = string.Format("<color=#1e5a89>金币：{0}</color>", GameData.qualityValue[se.quality]);
                    break;
                case 3:
                    nameTxt.text = string.Format("<color=#932491>金币：{0}</color>", GameData.qualityValue[se.quality]);
                    break;
                case 4:
                    nameTxt.text = string.Format("<color=#9a2913>金币：{0}</color>", GameData.qualityValue[se.quality]);
                    break;
            }

            lockObj.SetActive(false);
            headObj.SetActive(false);
            snakerObj.SetActive(false);
            coinObj.SetActive(true);
            coinImg.sprite = GameManager.Instance.qulityCoins[se.quality - 1];
            coinImg.SetNativeSize();
        }

        /// <summary>
        /// Coin reward without a skin always uses the first border sprite. An amount of 10 picks
        /// qulityCoins[1] and 20 picks qulityCoins[2]. Any other amount, such as 50, picks
        /// qulityCoins[3], so qulityCoins[0] is not used here.
        /// </summary>
        public void SetCoinInLuckyDraw(int addCoin)
        {
            borderImg.sprite = GameManager.Instance.borderSprites[0];
            nameTxt.text = string.Format("<color=#654434FF>金币：{0}</color>", addCoin);
            lockObj.SetActive(false);
            headObj.SetActive(false);
            snakerObj.SetActive(false);
            coinObj.SetActive(true);
            switch (addCoin)
            {
                case 10:
                    coinImg.sprite = GameManager.Instance.qulityCoins[1];
                    break;
                case 20:
                    coinImg.sprite = GameManager.Instance.qulityCoins[2];
                    break;
                default:
                    coinImg.sprite = GameManager.Instance.qulityCoins[3];
                    break;
            }
            coinImg.SetNativeSize();
        }

        /// <summary>
        /// Same layering as the skin screen's preview, plus switching the cell to the skin view.
        /// The border is picked by quality, so quality 1 uses borderSprites[0].
        /// </summary>
        void SetSnakerExterior(SnakerData se)
        {
            headObj.SetActive(false);
            // Unity's bool test on coinObj lets a cell with no coin object assigned skip this
            // step; headObj and snakerObj are used without a check.
            if (coinObj)
            {
                coinObj.SetActive(false);
            }
            snakerObj.SetActive(true);
            // Colors are reset to white so a redrawn cell does not keep an earlier skin's tint
            // when addColor is off.
            headImg.color = Color.white;
            neckImg.color = Color.white;
            bodyImg.color = Color.white;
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
            borderImg.sprite = GameManager.Instance.borderSprites[se.quality - 1];
            headImg.transform.localPosition = new Vector3(se.headOffset.x, se.headOffset.y, 0);
            neckImg.transform.localPosition = new Vector3(se.neckOffset.x, se.neckOffset.y, 0);
            bodyImg.transform.localPosition = new Vector3(se.bodyOffset.x, se.bodyOffset.y, 0);
        }

        /// <summary>
        /// The head view always uses the first border sprite, whatever the head data.
        /// </summary>
        void SetHeadExterior(HeadPictureData hp)
        {
            headObj.SetActive(true);
            snakerObj.SetActive(false);
            if (coinObj)
            {
                coinObj.SetActive(false);
            }
            headPicImg.sprite = hp.headSprite;
            headPicImg.SetNativeSize();
            borderImg.sprite = GameManager.Instance.borderSprites[0];
        }

        /// <summary>
        /// Refreshes only the lock and status label, reading the id from the GameObject name, so an
        /// InSkin call must have named the cell first. Unowned skins hide the status and show the
        /// lock whatever selected is.
        /// </summary>
        public void SelectSnaker(bool selected)
        {
            if (GameData.CheckSnakerIsOwner(name))  // 已经获得
            {
                lockObj.SetActive(false);
                stateTxt.gameObject.SetActive(true);
                if (selected)
                {
                    stateTxt.text = string.Format("<color=#FF5232FF>{0}</color>", "使用中");
                }
                else
                {
                    stateTxt.text = string.Format("<color=#145002FF>{0}</color>", "已获得");
                }
            }
            else
            {
                lockObj.SetActive(true);
                stateTxt.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Leaves the lock alone; unowned heads get the gray status text regardless of selected.
        /// </summary>
        public void SelectHead(bool selected)
        {
            if (GameData.CheckHeadIsOwner(name))
            {
                if (selected)
                {
                    stateTxt.text = string.Format("<color=#FF5232FF>{0}</color>", "使用中");
                }
                else
                {
                    stateTxt.text = string.Format("<color=#145002FF>{0}</color>", "已获得");
                }
            }
            else
            {
                stateTxt.text = string.Format("<color=#686766FF>{0}</color>", "未获得");
            }
        }

        /// <summary>
        /// Makes this cell's button the current EventSystem's selected object; scheduled by name
        /// from the InSkin methods.
        /// </summary>
        void EventSelect()
        {
            EventSystem.current.SetSelectedGameObject(button.gameObject);
        }

        /// <summary>
        /// On selection, a pending new-gain flag is removed from GameData and the badge is hidden,
        /// then the onSelect callback given at Init runs.
        /// </summary>
        public void OnSelectedGameObject()
        {
            if (GameData.CheckIsNewGain(name))
            {
                GameData.RemoveNewGain(name);
                newObj.SetActive(false);
            }

            if (onSelect != null)
            {
                onSelect.Invoke(this);
            }
        }

        /// <summary>
        /// Forwards a click to the callback given at Init; nothing happens if none was set.
        /// </summary>
        public void Click()
        {
            if (onclick != null)
            {
                onclick.Invoke(this);
            }
        }
    }
}
