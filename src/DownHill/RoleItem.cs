/*
 * One entry in a role picker. UpdateUI renames the GameObject to the role index and shows only the
 * matching child of roleTrans. UpdateTransition parses that name back and compares it with
 * SelectRoleUIManager's currentSelect, so UpdateUI must run first. The selected entry is enlarged
 * and replays its TweenScales; the others are shrunk and their tweens disabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DownHill
{
    public class RoleItem : MonoBehaviour
    {
        public Transform roleTrans;

        TweenScale[] ts;
        void Awake()
        {
            ts = GetComponents<TweenScale>();
        }

        public void UpdateUIAndTransition(int roleIndex)
        {
            UpdateUI(roleIndex);
            UpdateTransition();
        }

        public void UpdateUI(int roleIndex)
        {
            // The GameObject name stores the index; UpdateTransition's int.Parse throws if the
            // name is anything else.
            name = roleIndex.ToString();

            for (int i = 0; i < roleTrans.childCount; i++)
            {
                roleTrans.GetChild(i).gameObject.SetActive(i == roleIndex);
            }
        }

        public void UpdateTransition()
        {

            if (int.Parse(name) == Singleton<SelectRoleUIManager>.Instance.currentSelect)
            {
                transform.localScale = Vector3.one * 3.5f;

                foreach (var t in ts)
                {
                    t.ResetToBeginning();
                    t.Play();
                }

            }
            else
            {
                // Disabling the tweens stops them where they are, so the scale set here is the one
                // that stays.
                transform.localScale = Vector3.one * 2.5f;

                foreach (var t in ts)
                {
                    t.enabled = false;
                }
            }

        }

    }

}
