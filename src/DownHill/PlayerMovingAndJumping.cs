/*
 * Walks player back and forth along the targetPos waypoints with one hop per move. targetIndex and
 * direction persist between iterations: past either end the index bounces back by two and the
 * player turns 180 degrees about y. Each move squashes, recovers, travels ori → peak → target, and
 * may press down steps[targetIndex] near landing before waiting moveInterval. OnEnable puts the
 * player at targetPos[0] with the original rotation and resets targetIndex, but leaves direction
 * as it was.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace DownHill
{
public class PlayerMovingAndJumping : MonoBehaviour
{
    public GameObject player;

    public Vector3 initPlayerScale;
    public Vector3[] targetPos;
    public float moveInterval = 1f;
    public float moveSpeed = 2f;
    public float jumpHeight = 2f;
    public bool jump;
    public Transform[] steps;
    int targetIndex;
    int direction = 1;
    /// <summary>
    /// Captured once so that turning back can always restore the original facing.
    /// </summary>
    Vector3 initRotation;

    void Awake()
    {
        initRotation = player.transform.localEulerAngles;
    }

    void OnEnable()
    {
        player.transform.localPosition = targetPos[0];
        player.transform.localEulerAngles = initRotation; 
        targetIndex = 0;
        StartCoroutine("PlayMoveCoroutine");
    }

    void OnDisable()
    {
        StopCoroutine("PlayMoveCoroutine");
    }

    IEnumerator PlayMoveCoroutine()
    {
        while (true)
        {
            // With three waypoints the index runs 1, 2, then 3 bounces to 1 (direction -1), then
            // 0, then -1 bounces to 1 (direction 1), giving 1, 2, 1, 0, 1, 2, … At least two
            // waypoints are needed for the bounced index to stay in range.
            targetIndex += direction;
            if (targetIndex >= this.targetPos.Length)
            {
                direction = -1;
                player.transform.localEulerAngles = new Vector3(initRotation.x, initRotation.y +180, initRotation.z);
                targetIndex -= 2;
                
            }
            else if (targetIndex < 0)
            {
                direction = 1;

                player.transform.localEulerAngles = initRotation;

                targetIndex += 2;
            }

            float counter = 0;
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
            Vector3 ori = Vector3.zero;
            Vector3 peak = Vector3.zero;
            Vector3 targetPos = this.targetPos[targetIndex];
            Vector3 jumpScale = new Vector3(initPlayerScale.x, initPlayerScale.y * 1.1f, initPlayerScale.z);
            // Forward, the peak takes the target's x with the start's y plus jumpHeight and the
            // start's z. Backward, it keeps the start's x and uses the target's y plus jumpHeight.
            // With jump off, the same points are used without the raise.
            if (direction > 0)
            {
                // ori is the previous waypoint in the direction of travel; after a bounce
                // targetIndex is at least 1 going forward and at most Length - 2 going back, so
                // the neighbour exists.
                ori = this.targetPos[targetIndex - 1];
                if (this.jump)
                {
                    peak = new Vector3(targetPos.x, ori.y + jumpHeight, ori.z);
                }
                else
                {
                    peak = new Vector3(targetPos.x, ori.y, ori.z);
                }
            }
            else
            {
                ori = this.targetPos[targetIndex + 1];
                if (this.jump)
                {
                    peak = new Vector3(ori.x, targetPos.y + jumpHeight, ori.z);
                }
                else
                {
                    peak = new Vector3(ori.x, targetPos.y, ori.z);
                }
            }

            counter = 0f;
            while (counter < 1f)
            {
                // With moveSpeed 2 a move lasts about 0.5 s; the loop ends only when counter
                // reaches 1, so moveSpeed must be positive.
                counter += moveSpeed * Time.deltaTime;
                if (counter < 0.3f)
                {
                    player.transform.localPosition = Vector3.Lerp(ori, peak, 3 * counter);
                    player.transform.localScale = Vector3.Lerp(initPlayerScale, jumpScale, 3 * counter);
                }
                else
                {
                    player.transform.localPosition = Vector3.Lerp(peak, targetPos, 2 * counter - 0.3f);
                    player.transform.localScale = Vector3.Lerp(jumpScale, initPlayerScale, 2 * counter - 0.3f);
                    // When steps is set, it must have the same length as targetPos because it is
                    // indexed with the same targetIndex.
                    if (steps != null && steps.Length>0)
                    {
                        Vector3 squashScale = new Vector3(1, 0.7f, 1);

                        // Only while counter is between 0.8 and 0.9 is the step pushed toward (1,
                        // 0.7, 1), at 0.05 per frame; on every other frame after the rise it eases
                        // back toward one.
                        if (counter > 0.8f && counter < 0.9f)
                        {
                            steps[targetIndex].transform.localScale = Vector3.MoveTowards(steps[targetIndex].transform.localScale, squashScale, 0.05f);
                        }
                        else
                        {
                            steps[targetIndex].transform.localScale = Vector3.MoveTowards(steps[targetIndex].transform.localScale, Vector3.one, 0.05f);
                        }
                    }
                }
                yield return 0;
            }

            // Snaps to the waypoint exactly; scale is left at whatever the last frame's Lerp
            // produced.
            player.transform.localPosition = targetPos;

            yield return new WaitForSeconds(moveInterval);
        }
    }

    }
}
