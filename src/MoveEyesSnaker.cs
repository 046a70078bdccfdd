/*
 * Runs an idle animation on a face. One coroutine waits 8 to 15 seconds and tweens every eye and
 * ball from its middle position to a randomly chosen left or right position. It holds there 5 to 8
 * seconds, then tweens everything back to the middle. When mouseTrans is set, a second coroutine
 * squashes the mouth every 6 to 9 seconds. OnEnable snaps everything to the middle before starting
 * both coroutines, and OnDisable stops them.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;


public class MoveEyesSnaker : GameObjectCacher
{
    /// <summary>
    /// Each array is read at the same index as eyeBallTp, so it needs at least eyeBallTp.Length
    /// entries; the ball arrays below follow ballTp in the same way.
    /// </summary>
    public Vector3[] leftEyeBallPos;
    public Vector3[] midEyeBallPos;
    public Vector3[] rightEyeBallPos;

    public Vector3[] leftBallPos;
    public Vector3[] midBallPos;
    public Vector3[] rightBallPos;
    public TweenPos[] eyeBallTp;
    public TweenPos[] ballTp;
    public Transform mouseTrans;
    /// <summary>
    /// Set true after the first tween is configured and never cleared. ResetToBeginning is
    /// therefore skipped only for the first tween this component ever starts, which is eyeBallTp[0]
    /// if that array is non-empty.
    /// </summary>
    bool resetBeginning;
    /// <summary>
    /// -1 while looking left, 1 while looking right and 0 once back in the middle; the return pass
    /// reads it to pick its start position.
    /// </summary>
    int direction;
    void OnEnable()
    {
        for (int i = 0; i < eyeBallTp.Length; i++)
        {
            eyeBallTp[i].transform.localPosition = midEyeBallPos[i];
        }
        for (int i = 0; i < ballTp.Length; i++)
        {
            ballTp[i].transform.localPosition = midBallPos[i];
        }
        // Started by name so that OnDisable can stop it through the string overload of
        // StopCoroutine.
        StartCoroutine("MoveEyes");
        if (mouseTrans != null)
        {
            StartCoroutine("ShakeMouse");
        }
    }
    IEnumerator MoveEyes()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(8f, 15f));
            // The integer Range excludes its upper bound, so this yields 0 or 1 and looks left
            // half the time.
            if (Random.Range(0, 2) < 1)
            {
                for (int i = 0; i < eyeBallTp.Length; i++)
                {
                    if (resetBeginning)
                        eyeBallTp[i].ResetToBeginning();
                    resetBeginning = true;
                    eyeBallTp[i].from = midEyeBallPos[i];
                    eyeBallTp[i].to = leftEyeBallPos[i];
                    eyeBallTp[i].Play();
                }
                for (int i = 0; i < ballTp.Length; i++)
                {
                    if (resetBeginning)
                        ballTp[i].ResetToBeginning();
                    resetBeginning = true;
                    ballTp[i].from = midBallPos[i];
                    ballTp[i].to = leftBallPos[i];
                    ballTp[i].Play();
                }
                direction = -1;
            }
            else
            {
                for (int i = 0; i < eyeBallTp.Length; i++)
                {
                    if (resetBeginning)
                        eyeBallTp[i].ResetToBeginning();
                    resetBeginning = true;
                    eyeBallTp[i].from = midEyeBallPos[i];
                    eyeBallTp[i].to = rightEyeBallPos[i];
                    eyeBallTp[i].Play();
                }
                for (int i = 0; i < ballTp.Length; i++)
                {
                    if (resetBeginning)
                        ballTp[i].ResetToBeginning();
                    resetBeginning = true;
                    ballTp[i].from = midBallPos[i];
                    ballTp[i].to = rightBallPos[i];
                    ballTp[i].Play();
                }
                direction = 1;
            }
            yield return new WaitForSeconds(Random.Range(5f, 8f));
            for (int i = 0; i < eyeBallTp.Length; i++)
            {
                if (resetBeginning)
                    eyeBallTp[i].ResetToBeginning();
                resetBeginning = true;
                // direction is -1 or 1 here, because one of the two branches above has just set
                // it.
                eyeBallTp[i].from = (direction != -1 ? rightEyeBallPos[i] : leftEyeBallPos[i]);
                eyeBallTp[i].to = midEyeBallPos[i];
                eyeBallTp[i].Play();
            }
            for (int i = 0; i < ballTp.Length; i++)
            {
                if (resetBeginning)
                    ballTp[i].ResetToBeginning();
                resetBeginning = true;
                ballTp[i].from = (direction != -1 ? rightBallPos[i] : leftBallPos[i]);
                ballTp[i].to = midBallPos[i];
                ballTp[i].Play();
            }
            direction = 0;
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
                // PingPong rises from 0 to 0.3 and falls back over 0.6 seconds, so y scale goes 1
                // to 0.7 to 1; at t = 0.45 it is 1 - 0.15 = 0.85.
                mouseTrans.localScale = new Vector3(mouseTrans.localScale.x, 1 - Mathf.PingPong(t, 0.3f), mouseTrans.localScale.z);
                t += Time.deltaTime;
                // Waits one frame between scale updates.
                yield return 0;

            }
            // The last frame used a t below 0.6, so y may not be exactly 1; this also sets x and z
            // to 1.
            mouseTrans.localScale = Vector3.one;
        }
    }

    void OnDisable()
    {
        StopCoroutine("MoveEyes");
        if (mouseTrans != null)
        {
            StopCoroutine("ShakeMouse");
        }
    }
}
