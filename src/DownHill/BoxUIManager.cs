/*
 * Plays a reward-box reveal. ShowBox stores the caller's callback, shows the panel, turns on the
 * reward's visual under playerTs, starts the ShakeBox coroutine and schedules HideBox five seconds
 * later, so the shake and the timer run side by side. ShakeBox wobbles boxTrans in two phases and
 * then calls SplitBox, which replays the two box-half tweens. ShowPlayer and JumpPlayer are public
 * entry points that replay the player and star tweens and switch on the jump loop. HideBox puts
 * the box back into its closed state, hides everything and runs the stored callback.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace DownHill
{
    public class BoxUIManager : MonoBehaviour
    {
        public Transform boxTrans;
        public TweenPos upBox;
        public TweenPos downBox;
        public TweenScale playerTs;
        public TweenScale starNumTs;
        public PlayerJumping playerJumping;

        /// <summary>
        /// Set fresh in every ShowBox call and extended there with a delegate that hides the reward
        /// visual again; HideBox invokes the combined delegate.
        /// </summary>
        System.Action onFinish;

        public void ShowBox(string reward, System.Action _onfinish)
        {
            onFinish = _onfinish;
            gameObject.SetActive(true);
            // The number after the prefix is parsed, so "star3" gives 3 and the label "+3";
            // int.Parse throws if the rest is not an integer. Child 6 of playerTs is the object
            // shown for star rewards.
            if (reward.StartsWith("star"))
            {
                playerTs.transform.GetChild(6).gameObject.SetActive(true);
                int star = int.Parse(reward.Replace("star", string.Empty));
                starNumTs.GetComponent<Text>().text = "+" + star.ToString();
                onFinish = onFinish + delegate
                {
                    playerTs.transform.GetChild(6).gameObject.SetActive(false);

                };
            }
            else if (reward.StartsWith("role"))
            {
                // "role2" shows child 2 of playerTs; the closure captures roleIndex so the cleanup
                // hides the same child.
                int roleIndex = int.Parse(reward.Replace("role", string.Empty));
                playerTs.transform.GetChild(roleIndex).gameObject.SetActive(true);
                onFinish = onFinish + delegate
                {
                    playerTs.transform.GetChild(roleIndex).gameObject.SetActive(false);

                };
            }

            // Invoke uses scaled time, so HideBox fires five seconds later whether or not the
            // shake and split have finished.
            StartCoroutine("ShakeBox");
            Invoke("HideBox", 5);
        }

        public IEnumerator ShakeBox()
        {
            Vector3 originalPos = boxTrans.position;
            float counter = 0;
            // Phase one: counter rises 10 per second to 6, about 0.6 s. PingPong(counter, 1)
            // swings between 0 and 1, so the tilt ranges from -5 to 5 degrees and y bobs ±0.15
            // around the start.
            while (counter < 6)
            {
                boxTrans.localEulerAngles = new Vector3(Mathf.PingPong(counter, 1) * 10f - 5, 0, Mathf.PingPong(counter, 1) * 10f - 5);
                boxTrans.position = new Vector3(boxTrans.position.x, originalPos.y + Mathf.PingPong(counter, 1) * 0.3f - 0.15f, boxTrans.position.z);
                counter += Time.deltaTime * 10f;
                yield return 0;
            }
            counter = 0;
            // Phase two: counter rises 20 per second to 10, about 0.5 s, with the tilt doubled to
            // ±10 degrees.
            while (counter < 10f)
            {
                boxTrans.localEulerAngles = new Vector3(Mathf.PingPong(counter, 1) * 20f - 10, 0, Mathf.PingPong(counter, 1) * 20f - 10);
                boxTrans.position = new Vector3(boxTrans.position.x, originalPos.y + Mathf.PingPong(counter, 1) * 0.3f - 0.15f, boxTrans.position.z);
                counter += Time.deltaTime * 20f;
                yield return 0;
            }
            // Restores the exact starting pose so the halves split from a level box.
            boxTrans.localEulerAngles = Vector3.zero;
            boxTrans.position = originalPos;
            SplitBox();
        }

        void SplitBox()
        {
            upBox.ResetToBeginning();
            downBox.ResetToBeginning();
            upBox.Play();
            downBox.Play();
        }

        public void ShowPlayer()
        {
            playerTs.gameObject.SetActive(true);
            playerTs.ResetToBeginning();
            playerTs.Play();

            starNumTs.ResetToBeginning();
            starNumTs.Play();
        }

        public void JumpPlayer()
        {
            playerJumping.enabled = true;
        }

        void HideBox()
        {
            // Moves the halves back to local zero so the next ShowBox starts with a closed box.
            upBox.transform.localPosition = Vector3.zero;
            downBox.transform.localPosition = Vector3.zero;
            starNumTs.transform.localScale = Vector3.zero;
            starNumTs.GetComponent<Text>().text = string.Empty;

            gameObject.SetActive(false);
            playerTs.gameObject.SetActive(false);
            // onFinish is null when the caller passed null and the reward matched neither prefix.
            if (onFinish != null)
            {
                onFinish();
            }
        }

    }
}
