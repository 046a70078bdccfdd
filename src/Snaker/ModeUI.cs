/*
 * Animates one selectable mode entry. While it is enabled, up to four looping coroutines blink the
 * eyelids, swing the eyes, swing the ball and squash the mouth at random intervals. Each coroutine
 * starts only when its parts are assigned. OnSelectMode and OnDisSelectMode toggle the highlight
 * objects and the scale tween. The local position captured on enable is written back on disable.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Snaker
{
    public class ModeUI : GameObjectCacher
    {
        public GameObject lightObj;
        public TweenScale ts;
        public int gameChapter;
        public GameController.GameMode gameMode;
        public AutoPlayAnim[] eyelipAnims;
        public TweenPos eyesTp;
        public TweenPos ballTp;
        public GameObject eyelashObj;
        public Transform mouseTrans;
        public GameObject effectObj;
        Vector3 initPos;
        /// <summary>
        /// Each of these alternates between 1, meaning the next move plays forward, and -1, meaning
        /// it plays in reverse; no other value is ever assigned.
        /// </summary>
        int eyeTpDirection = 1;
        int ballTpDirection = 1;
        void OnEnable()
        {
            // BlinkEyes reads elements 0 and 1, so blinking runs only when there are at least two.
            if (eyelipAnims.Length > 1)
            {
                StartCoroutine("BlinkEyes");
            }
            if (eyesTp != null)
            {
                StartCoroutine("StartEyesTp");
            }
            if (ballTp != null)
            {
                StartCoroutine("StartBallTp");
            }
            if (mouseTrans != null)
            {
                StartCoroutine("ShakeMouse");
            }
            // Captured after the coroutines start and restored in OnDisable.
            initPos = transform.localPosition;
        }
        IEnumerator BlinkEyes()
        {
            while (true)
            {
                yield return new WaitForSeconds(Random.Range(5f, 6f));
                // The eyelash is hidden for the blink and shown again by the callback passed to
                // the first eyelid's Open.
                if (eyelashObj)
                    eyelashObj.SetActive(false);
                eyelipAnims[0].Open(()=>
                    {
                       if (eyelashObj)
                        eyelashObj.SetActive(true); 
                    });
                eyelipAnims[1].Open();
            }
        }
        IEnumerator StartEyesTp()
        {
            while (true)
            {
                yield return new WaitForSeconds(Random.Range(5f, 7f));
                // Range(0, 3) yields 0, 1 or 2, so about two ticks in three move the eyes and the
                // rest leave them in place.
                if (Random.Range(0, 3) < 2)
                {
                    if (eyeTpDirection == 1)
                    {
                        eyesTp.PlayForward();
                        eyeTpDirection = -1;
                    }
                    else if (eyeTpDirection == -1)
                    {
                        eyesTp.PlayReverse();
                        eyeTpDirection = 1;
                    }
                }
            }
        }
        IEnumerator StartBallTp()
        {
            while (true)
            {
                // Uses the same toggle as StartEyesTp, but on a faster tick of 1 to 2 seconds.
                yield return new WaitForSeconds(Random.Range(1f, 2f));
                if (Random.Range(0, 3) < 2)
                {
                    if (ballTpDirection == 1)
                    {
                        ballTp.PlayForward();
                        ballTpDirection = -1;
                    }
                    else if (ballTpDirection == -1)
                    {
                        ballTp.PlayReverse();
                        ballTpDirection = 1;
                    }

                }
            }
        }
        IEnumerator ShakeMouse()
        {
            while (true)
            {
                yield return new WaitForSeconds(Random.Range(6f, 9f));
                float t = 0;
                while (t < 0.6f)
                {
                    // y scale follows 1 minus PingPong(t, 0.3): it falls to 0.7 at t = 0.3 and
                    // returns toward 1 by t = 0.6.
                    mouseTrans.localScale = new Vector3(mouseTrans.localScale.x, 1 - Mathf.PingPong(t, 0.3f), mouseTrans.localScale.z);
                    t += Time.deltaTime;
                    yield return 0;

                }
                // Resets all three axes, because the last frame used a t below 0.6.
                mouseTrans.localScale = Vector3.one;
            }
        }
        public void OnSelectMode()
        {
            lightObj.SetActive(true);
            effectObj.SetActive(true);
            // Restarts the scale tween from its start each time this mode is selected.
            ts.ResetToBeginning();
            ts.Play();
        }
        public void OnDisSelectMode(float multiScale)
        {
            lightObj.SetActive(false);
            effectObj.SetActive(false);
            // The tween is turned off before the scale is written directly. Only x and y take
            // multiScale; for example, 0.8 gives (0.8, 0.8, 1).
            ts.enabled = false;
            transform.localScale = new Vector3(multiScale, multiScale, 1);
        }
        void OnDisable()
        {
            if (eyelipAnims.Length > 1)
            {
                StopCoroutine("BlinkEyes");
            }
            if (eyesTp != null)
            {
                StopCoroutine("StartEyesTp");
            }
            if (ballTp != null)
            {
                StopCoroutine("StartBallTp");
            }
            if (mouseTrans != null)
            {
                StopCoroutine("ShakeMouse");
            }
            // Puts the entry back where it was when it was enabled.
            transform.localPosition = initPos;
        }
    }
}
