/*
 * Measures a smoothed frame rate once per second of unpaused time and shows the running average.
 * After a window of seconds it either switches the game into optimization mode (less food) and
 * turns itself off, or widens the window.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Snaker
{
    public class FPSDisplay : MonoBehaviour
    {
        public Text mFPSText;
        float deltaTime = 0f;
        bool startCountFPS = false;
        int currentCountTime;
        float startCountTime;
        int lastSec;
        public float totalFPSCount;
        public int fpsCount;

        /// <summary>
        /// This is the measuring window in seconds. It starts at 5 and grows by 5 each time the
        /// frame rate passes, up to 120.
        /// </summary>
        int countFPSTimes = 5;

        void OnEnable()
        {
            currentCountTime = 0;
            StartCountFPS();
        }

        void StartCountFPS()
        {
            lastSec = 0;
            startCountTime = 0;
            totalFPSCount = 0;
            currentCountTime++;
            fpsCount = 0;
        }

        // Update is called once per frame
        void Update()
        {
            // The sums are only reset in OnEnable, so each verdict averages every sample taken
            // since the component was enabled.
            if (lastSec >= countFPSTimes)
            {
                float averageFPS = totalFPSCount / fpsCount;
                // An average of 9 triggers at once. An average of 15 triggers only after at least
                // 30 one-second samples, so 15 over 20 samples does not.
                if (averageFPS < 10 || (averageFPS < 18 && fpsCount >= 30))
                {
                    GameController.enableOptimization = true;
                    GameController.Instance.itemSpawner.ReduceFood(50);
                    this.enabled = false;
                }
                else
                {
                    if (countFPSTimes < 120)
                    {
                        countFPSTimes += 5;
                    }
                }
            }

            // Paused frames (timeScale 0) are not measured at all.
            if (Time.timeScale == 1)
            {
                // This is an exponential moving average of the frame time, with each frame moving
                // it 10% toward the new delta.
                deltaTime += (Time.deltaTime - deltaTime) * 0.1f;

                startCountTime += deltaTime;
                float fps = 1.0f / deltaTime;

                // At most one sample is added per whole second that the summed smoothed time
                // crosses.
                if ((int)startCountTime > lastSec)
                {
                    lastSec = (int)startCountTime;
                    totalFPSCount += fps;
                    fpsCount++;
                    mFPSText.text = (totalFPSCount / fpsCount).ToString();
                }
            }
        }
    }
}
