/*
 * A single slot that shows a role or head picture in the skin menu, or a reward in the lucky draw.
 * The Init methods store the owning group, the data and two callbacks, then call a Set method that
 * styles the slot by ownership and current choice, graying and locking items that are not owned.
 * OnSelectedGameObject and Click are the entry points: they clear the new-item mark and pass this
 * slot to the stored callbacks, either of which may be null.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace CrossyRoad
{
    public class SkinItemUI : MonoBehaviour
    {
        public Button button;
        public GameObject newObj;
        public GameObject lockObj;
        public Image bgImg;
        public Image headPicImg;
        public Image lockImg;

        public Sprite normalBgSp;
        public Sprite selectBgSp;

        public Text nameTxt;
        public Text priceTxt;
        public Outline priceOutline;

        public RoleData roleData;
        public HeadPictureData headData;
        public SkinGroupUI skinGroup;

        public System.Action<SkinItemUI> onSelect;
        public System.Action<SkinItemUI> onclick;

        public  TweenRot tr;


        /// <summary>
        /// Applied after SetNativeSize, so head pictures appear at 0.3 of their native size and
        /// role pictures at full size.
        /// </summary>
        private Vector3 headSize = new Vector3(0.3f, 0.3f, 1);
        private Vector3 skinSize = new Vector3(1, 1, 1);

        public void InitRoleInSkin(SkinGroupUI _skinGroup, RoleData _roleData, System.Action<SkinItemUI> _onSelect, System.Action<SkinItemUI> _onClick)
        {
            skinGroup = _skinGroup;
            roleData = _roleData;
            onSelect = _onSelect;
            onclick = _onClick;
            SetRoleInSkin(roleData);
        }

        public void InitHeadInSkin(SkinGroupUI _skinGroup, HeadPictureData _headData, System.Action<SkinItemUI> _onSelect, System.Action<SkinItemUI> _onClick)
        {
            skinGroup = _skinGroup;
            headData = _headData;
            onSelect = _onSelect;
            onclick = _onClick;
            SetHeadInSkin(headData);
        }

		public void SetRoleInSkin(RoleData role)
        {
			name = role.id;
            headPicImg.sprite = role.headSprite;
            headPicImg.SetNativeSize();
            headPicImg.transform.localScale = skinSize;
            // Reset on every call because slots are reused, and an earlier quality -1 role may
            // have disabled the button.
            button.interactable = true;
            if (GameData.CheckRoleIsOwner(role.id))
            {
                lockObj.SetActive(false);
                if (role.id.Equals(GameData.CurrentRole))
                {
                    nameTxt.text = string.Format("<color=#FFCC1BFF>{0}(使用中)</color>", role.name);
                    bgImg.sprite = selectBgSp;
                    bgImg.SetNativeSize();
                    // Invoked by method name after 0.02 s, so renaming EventSelect silently stops
                    // the in-use item from being selected.
                    Invoke("EventSelect", 0.02f);
                }
                else
                {
                    nameTxt.text = string.Format("<color=#17BEF7FF>{0}</color>", role.name);
                    bgImg.sprite = normalBgSp;
                    bgImg.SetNativeSize();
                }

                MaterialManager.SetNormalMat(bgImg);
                MaterialManager.SetNormalMat(headPicImg);
            }
            else
            {
                // A quality of -1 marks a role with no price, so it gets no lock and no price text
                // and cannot be pressed.
                if (role.quality == -1)
                {
                    lockObj.SetActive(false);
                    nameTxt.text = string.Format("<color=#3F3F3FFF>{0}</color>", role.name);

                    MaterialManager.SetGrayMat(bgImg);
                    button.interactable = false;
                }
                else
                {
                    lockObj.SetActive(true);
                    nameTxt.text = string.Format("<color=#3F3F3FFF>{0}</color>", role.name);
                    // Quality is used directly as an index into qualityPrice, so it must be a
                    // valid index there.
                    priceTxt.text = string.Format("<color=#FFCC1BFF>{0}金币</color>", GameData.qualityPrice[role.quality].ToString());

                    // The components are given on a 0 to 255 scale and divided into Unity's 0 to 1
                    // range.
                    priceOutline.effectColor = new Color(162, 61, 0, 255) / 255;

                    MaterialManager.SetGrayMat(bgImg);
                    MaterialManager.SetGrayMat(headPicImg);
                    MaterialManager.SetNormalMat(lockImg);
                }
            }

            newObj.SetActive(GameData.CheckIsNewGain(role.id));
		}

        public void SetHeadInSkin(HeadPictureData hp)
        {
            name = hp.id;
            headPicImg.sprite = hp.headSprite;
            headPicImg.SetNativeSize();
            headPicImg.transform.localScale = headSize;
            if (GameData.CheckHeadIsOwner(hp.id))
            {
                if (hp.id.Equals(GameData.CurrentHead))
                {
                    nameTxt.text = string.Format("<color=#FFCC1BFF>{0}(使用中)</color>", hp.name);
                    Invoke("EventSelect", 0.02f);
                    bgImg.sprite = selectBgSp;
                    bgImg.SetNativeSize();
                }
                else
                {
                    nameTxt.text = string.Format("<color=#17BEF7FF>{0}</color>", hp.name);
                    bgImg.sprite = normalBgSp;
                    bgImg.SetNativeSize();
                }

                MaterialManager.SetNormalMat(headPicImg);
                MaterialManager.SetNormalMat(bgImg);
                lockObj.SetActive(false);
            }
            else
            {
                nameTxt.text = string.Format("<color=#3F3F3FFF>{0}</color>", hp.name);
                priceTxt.text = string.Format("<color=#E2E2E2FF>{0}</color>", "未获得");
                priceOutline.effectColor = new Color(63, 63, 63, 255) / 255;

                MaterialManager.SetGrayMat(headPicImg);
                MaterialManager.SetGrayMat(bgImg);
                MaterialManager.SetGrayMat(lockImg);

                lockObj.SetActive(true);
            }

            newObj.SetActive(GameData.CheckIsNewGain(hp.id));
        }

        /// <summary>
        /// 设置幸运抽奖用的道具
        /// </summary>
        public void SetRoleInLuckyDraw(RoleData role)
        {
            // A drawn role that is already owned shows the lock now and turns into a coin reward
            // after WaitForShowCoin; a new role stays displayed as the role.
            name = role.id;
            nameTxt.text = string.Format("<color=#17BEF7FF>{0}</color>", role.name);
            headPicImg.sprite = role.headSprite;
            headPicImg.SetNativeSize();
            headPicImg.transform.localScale = skinSize;

            if (GameData.CheckRoleIsOwner(role.id))
            {
                lockObj.SetActive(true);
                StartCoroutine(WaitForShowCoin(role));
            }
            else
            {
                lockObj.SetActive(false);
            }
        }

        private IEnumerator WaitForShowCoin(RoleData role)
        {
            yield return new WaitForSecondsRealtime(1);

            tr.ResetToBeginning();
            tr.Play();

            yield return new WaitForSecondsRealtime(0.3f);
            tr.transform.localEulerAngles = tr.from;
            Singleton<EffectManager>.Instance.PlayEffect("StarEffect", transform, Vector3.zero);

            SetCoinInLuckyDraw(role);
        }

        private void SetCoinInLuckyDraw(RoleData role)
        {
            // The amount comes from qualityValue[quality], but the sprite comes from
            // qulityCoins[quality - 1], so quality must be at least 1. For example, quality 2
            // shows qualityValue[2] with the sprite qulityCoins[1].
            nameTxt.text = string.Format("<color=#17BEF7FF>金币：{0}</color>", GameData.qualityValue[role.quality]);
            lockObj.SetActive(false);
            headPicImg.sprite = Singleton<GameManager>.Instance.qulityCoins[role.quality - 1];
            headPicImg.SetNativeSize();
            headPicImg.transform.localScale = skinSize;
        }

        /// <summary>
        /// 直接给金币
        /// </summary>
        public void SetCoinInLuckyDraw(int addCoin)
        {
            nameTxt.text = string.Format("<color=#654434FF>金币：{0}</color>", addCoin);
            lockObj.SetActive(false);
            // 10 coins map to sprite 1, 20 coins to sprite 2, and any other amount to sprite 3;
            // sprite 0 is not used here.
            headPicImg.sprite = addCoin == 10 ? Singleton<GameManager>.Instance.qulityCoins[1] : addCoin == 20 ? Singleton<GameManager>.Instance.qulityCoins[2] : Singleton<GameManager>.Instance.qulityCoins[3];
            headPicImg.SetNativeSize();
            headPicImg.transform.localScale = skinSize;
        }

        public void SetHeadInLuckyDraw(HeadPictureData hp)
        {
            name = hp.id;
            headPicImg.sprite = hp.headSprite;
            headPicImg.SetNativeSize();
            headPicImg.transform.localScale = headSize;
            nameTxt.text = string.Format("<color=#17BEF7FF>{0}</color>", hp.name);
            lockObj.SetActive(false);
        }

        public void SelectRole(bool selected)
        {
            // Only the name text and lock change here; unlike SelectHead, the background sprite is
            // left as it is.
            if (GameData.CheckRoleIsOwner(roleData.id))
            {
                lockObj.SetActive(false);
                if (selected)
                {
                    nameTxt.text = string.Format("<color=#FFCC1BFF>{0}(使用中)</color>", roleData.name);
                }
                else
                {
                    nameTxt.text = string.Format("<color=#17BEF7FF>{0}</color>", roleData.name);
                }
            }
            else
            {
                lockObj.SetActive(true);
            }
        }

        public void SelectHead(bool selected)
        {
            // Heads that are not owned are left unchanged.
            if (GameData.CheckHeadIsOwner(headData.id))
            {
                if (selected)
                {
                    nameTxt.text = string.Format("<color=#FFCC1BFF>{0}(使用中)</color>", headData.name);
                    bgImg.sprite = selectBgSp;
                    bgImg.SetNativeSize();
                }
                else
                {
                    nameTxt.text = string.Format("<color=#17BEF7FF>{0}</color>", headData.name);
                    bgImg.sprite = normalBgSp;
                    bgImg.SetNativeSize();
                }
            }
        }

        private void EventSelect()
        {
            // Goes through the menu manager's event system rather than EventSystem.current.
            Singleton<MenuUIManager>.Instance.eventSystem.SetSelectedGameObject(button.gameObject);
        }

        public void OnSelectedGameObject()
        {
            // The Set methods set name to the data id, so this clears that id's new mark the first
            // time the slot is selected.
            if (GameData.CheckIsNewGain(name))
            {
                GameData.RemoveNewGain(name);
                newObj.SetActive(false);
            }

            if (onSelect != null)
            {
                onSelect(this);
            }
        }

        public void Click()
        {
            if (onclick != null)
            {
                onclick(this);
            }
        }
    }
}
