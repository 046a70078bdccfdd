/*
 * Loops a squash-and-hop animation on player while enabled. Each cycle squashes, recovers, rises
 * jumpHeight above initPlayerPosition and lands back on it, snaps to the initial pose, then waits
 * jumpInterval. OnEnable and OnDisable start and stop the coroutine by name, so disabling it
 * mid-hop leaves the transform wherever it was.
 */
using System.Collections;
using UnityEngine;

namespace DownHill
{
    public class PlayerJumping : MonoBehaviour
    {
        public GameObject player;

        public Vector3 initPlayerScale;
        public Vector3 initPlayerPosition;
        public float jumpInterval = 1f;
        public int jumpHeight = 100;

        void OnEnable()
        {
            StartCoroutine("PlayJumpCoroutine");
        }

        void OnDisable()
        {
            StopCoroutine("PlayJumpCoroutine");
        }

        IEnumerator PlayJumpCoroutine()
        {
            while (true)
            {
                float counter = 0;
                // MoveTowards moves up to 2 units per frame, so any scale change smaller than that
                // reaches the target on the first frame, and the rest of the 0.1 s just holds it.
                while (counter < 0.1f)
                {
                    player.transform.localScale = Vector3.MoveTowards(player.transform.localScale, new Vector3(initPlayerScale.x * 1.2f, initPlayerScale.y * 0.7f, initPlayerScale.z * 1.2f), 2);
                    counter += Time.deltaTime;
                    yield return 0;
                }
                counter = 0;
                while (counter < 0.07f)
                {
                    player.transform.localScale = Vector3.MoveTowards(player.transform.localScale, initPlayerScale, 2);
                    counter += Time.deltaTime;
                    yield return 0;
                }
                counter = 0;
                // Start and landing are both initPlayerPosition, so the hop ends where it began.
                Vector3 ori = initPlayerPosition;
                Vector3 targetPos = ori;
                Vector3 peak = ori + Vector3.up * jumpHeight;
                Vector3 jumpScale = new Vector3(initPlayerScale.x, initPlayerScale.y * 1.1f, initPlayerScale.z);
                counter = 0f;
                // counter rises 2 per second, so the arc takes about 0.5 s. Below 0.3 the rise
                // uses t = 3 * counter (0.9 at most). After that the fall uses t = 2 * counter -
                // 0.3, which starts at 0.3, reaches 1 at counter 0.65 and then clamps at the
                // target.
                while (counter < 1f)
                {
                    counter += 2 * Time.deltaTime;
                    if (counter < 0.3f)
                    {
                        player.transform.localPosition = Vector3.Lerp(ori, peak, 3 * counter);
                        player.transform.localScale = Vector3.Lerp(initPlayerScale, jumpScale, 3 * counter);
                    }
                    else
                    {
                        player.transform.localPosition = Vector3.Lerp(peak, targetPos, 2 * counter - 0.3f);
                        player.transform.localScale = Vector3.Lerp(jumpScale, initPlayerScale, 2 * counter - 0.3f);
                    }
                    yield return 0;
                }

                // Writes the exact initial pose before the pause so no per-frame rounding builds
                // up between cycles.
                player.transform.localPosition = initPlayerPosition;
                player.transform.localScale = initPlayerScale;

                yield return new WaitForSeconds(jumpInterval);
            }
        }
    }
}
