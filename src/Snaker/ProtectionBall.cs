/*
 * A particle effect whose start-color alpha follows its own scale while alive, and which fades out
 * on request before destroying itself. OnEnable records each system's alpha as the full value and
 * Update scales that by x scale. StartHide stops the scaling, re-records the current alphas and
 * fades them to zero.
 */
using UnityEngine;
using System.Collections;
using System;

namespace Snaker
{
    public class ProtectionBall : GameObjectCacher
    {
        public ParticleSystem[] totalPs;
        bool isAlive = false;
        /// <summary>
        /// Sized for three systems; totalPs must not hold more than three.
        /// </summary>
        float[] startEffectAlpha = new float[3];

        void OnEnable()
        {
            isAlive = true;
            for (int i = 0; i < totalPs.Length; i++)
            {
                startEffectAlpha[i] = totalPs[i].startColor.a;
            }
        }

        public void Init(Transform parentTrans)
        {
            transform.SetParent(parentTrans);
            transform.localScale = Vector3.one;
        }

        void Update()
        {
            if (isAlive)
            {
                for (int i = 0; i < totalPs.Length; i++)
                {
                    // Alpha is zero at x scale 0.7 or below and full at 1 or above; at 0.85 it is
                    // half the recorded alpha.
                    totalPs[i].startColor = new Color(totalPs[i].startColor.r, totalPs[i].startColor.g, totalPs[i].startColor.b, Mathf.Lerp(0f, startEffectAlpha[i], Mathf.InverseLerp(0.7f, 1f, transform.localScale.x)));
                }
            }
        }

        public IEnumerator StartHide(float hideTime, Action onFinish)
        {
            isAlive = false;
            for (int i = 0; i < totalPs.Length; i++)
            {
                // The fade starts from the current, scale-driven alpha.
                startEffectAlpha[i] = totalPs[i].startColor.a;
            }
            float timeElapsed = 0.0f;
            while (timeElapsed < hideTime)
            {
                for (int i = 0; i < totalPs.Length; i++)
                {
                    // Alpha falls to zero over hideTime.
                    totalPs[i].startColor = new Color(totalPs[i].startColor.r, totalPs[i].startColor.g, totalPs[i].startColor.b, Mathf.Lerp(startEffectAlpha[i], 0.0f, timeElapsed / hideTime));
                }
                timeElapsed += Time.deltaTime;
                yield return 0;
            }
            // With hideTime zero or less the loop is skipped and the object is destroyed at once.
            Destroy(this.gameObject);
            if (onFinish != null)
            {
                onFinish();
            }
        }
    }
}
