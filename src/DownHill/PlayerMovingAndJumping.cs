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
    int counter;
    int direction = 1;
    Vector3 initRotation;

    void Awake()
    {
        initRotation = player.transform.localEulerAngles;
    }

    void OnEnable()
    {
        // targetPos needs at least two points. Each enable restarts the walk from the first one,
        // but direction is kept from the last run.
        player.transform.localPosition = targetPos[0];
        player.transform.localEulerAngles = initRotation; 
        counter = 0;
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
            counter += direction;
            // Going past either end reverses direction and steps back two. For example, with 3
            // points the index goes from 3 to 1, so the character walks 0,1,2,1,0,1, and so on.
            if (counter >= this.targetPos.Length)
            {
                direction = -1;
                // Turns the model 180 degrees so it faces the way it walks.
                player.transform.localEulerAngles = new Vector3(initRotation.x, initRotation.y +180, initRotation.z);
                counter -= 2;
                
            }
            else if (counter < 0)
            {
                direction = 1;

                player.transform.localEulerAngles = initRotation;

                counter += 2;
            }

            float counter2 = 0;
            while (counter2 < 0.1f)
            {
                player.transform.localScale = Vector3.MoveTowards(player.transform.localScale, new Vector3(initPlayerScale.x * 1.2f, initPlayerScale.y * 0.7f, initPlayerScale.z * 1.2f), 2);
                counter2 += Time.deltaTime;
                yield return 0;
            }
            counter2 = 0;
            while (counter2 < 0.07f)
            {
                player.transform.localScale = Vector3.MoveTowards(player.transform.localScale, initPlayerScale, 2);
                counter2 += Time.deltaTime;
                yield return 0;
            }
            counter2 = 0;
            Vector3 ori = Vector3.zero;
            Vector3 jump = Vector3.zero;
            Vector3 targetPos = this.targetPos[counter];
            Vector3 jumpScale = new Vector3(initPlayerScale.x, initPlayerScale.y * 1.1f, initPlayerScale.z);
            // The start is the neighbouring point the character came from: the previous point when
            // moving forward, the next point when moving back.
            if (direction > 0)
            {
                ori = this.targetPos[counter - 1];
                if (this.jump)
                {
                    // The apex takes x from the destination moving forward but from the origin
                    // moving back, so the arc shape differs by direction.
                    jump = new Vector3(targetPos.x, ori.y + jumpHeight, ori.z);
                }
                else
                {
                    jump = new Vector3(targetPos.x, ori.y, ori.z);
                }
            }
            else
            {
                ori = this.targetPos[counter + 1];
                if (this.jump)
                {
                    jump = new Vector3(ori.x, targetPos.y + jumpHeight, ori.z);
                }
                else
                {
                    jump = new Vector3(ori.x, targetPos.y, ori.z);
                }
            }

            counter2 = 0f;
            while (counter2 < 1f)
            {
                // The counter advances by moveSpeed per second, so the default of 2 gives about
                // 0.5 s per hop.
                counter2 += moveSpeed * Time.deltaTime;
                if (counter2 < 0.3f)
                {
                    player.transform.localPosition = Vector3.Lerp(ori, jump, 3 * counter2);
                    player.transform.localScale = Vector3.Lerp(initPlayerScale, jumpScale, 3 * counter2);
                }
                else
                {
                    player.transform.localPosition = Vector3.Lerp(jump, targetPos, 2 * counter2 - 0.3f);
                    player.transform.localScale = Vector3.Lerp(jumpScale, initPlayerScale, 2 * counter2 - 0.3f);
                    // When steps is set, it must have the same length as targetPos because it is
                    // indexed with the same counter.
                    if (steps != null && steps.Length>0)
                    {
                        Vector3 otherSizeScale = new Vector3(1, 0.7f, 1);

                        // Squashes the landing step only while the counter is between 0.8 and 0.9,
                        // then eases it back toward full size. It must start at scale one to
                        // return there.
                        if (counter2 > 0.8f && counter2 < 0.9f)
                        {
                            steps[counter].transform.localScale = Vector3.MoveTowards(steps[counter].transform.localScale, otherSizeScale, 0.05f);
                        }
                        else
                        {
                            steps[counter].transform.localScale = Vector3.MoveTowards(steps[counter].transform.localScale, Vector3.one, 0.05f);
                        }
                    }
                }
                yield return 0;
            }

            player.transform.localPosition = targetPos;

            yield return new WaitForSeconds(moveInterval);
        }
    }

    }
}
