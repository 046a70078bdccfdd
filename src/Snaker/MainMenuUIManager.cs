/*
 * On each enable, hides the Image components on the logo object, restarts the logo scale tween and
 * plays the snaker position tweens. The first enable records the snakers' starting positions, and
 * later enables restore them before replaying.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Snaker
{
    public class MainMenuUIManager : MonoBehaviour
    {
        public TweenScale logoTS;
        public TweenPos[] snakerTs;
        /// <summary>
        /// Has three slots, so snakerTs can hold at most three tweens.
        /// </summary>
        Vector3[] initPos = new Vector3[3];
        bool reset;

        void OnEnable()
        {
            foreach (var image in transform.Find("logo").gameObject.GetComponents<Image>())
            {
                image.enabled = false;
            }
            Debug.LogError(" -> " + transform.name);
            logoTS.ResetToBeginning();
            logoTS.Play();
            if (!reset)
            {
                for (int i = 0; i < snakerTs.Length; i++)
                {
                    initPos[i] = snakerTs[i].transform.localPosition;
                }
            }
            else
            {
                for (int i = 0; i < snakerTs.Length; i++)
                {
                    snakerTs[i].transform.localPosition = initPos[i];
                }
            }
            foreach (var ts in snakerTs)
            {
                // Skipped on the first enable, when the positions were only just recorded.
                if (reset)
                    ts.ResetToBeginning();
                ts.Play();
            }
            reset = true;
        }
    }
}
