/*
 * Runs the survival hazards: on enable it steps through survivalPrefabs in order. For each one it
 * waits spawnInterval of game time, shows a three-second warning, spawns the hazard under this
 * object, shows it for three more seconds, fires it, asks the player and every enemy snake to
 * CheckFire, then destroys it half a second later. HasSnakerFired asks the current hazard whether
 * a position was hit.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Snaker {
    public class SurvivalController : MonoBehaviour
    {
        public GameObject[] survivalPrefabs;
        public int spawnInterval = 60;
        public Image warningImg;

        private SurvivalItem currentSurvivalIem;
        /// <summary>
        /// Index of the next prefab; the loop ends once all have run.
        /// </summary>
        private int count;

        void OnEnable()
        {
            count = 0;
            StartCoroutine("SpawnSurvivalGroup");
        }

        IEnumerator SpawnSurvivalGroup()
        {
            while (count < survivalPrefabs.Length)
            {
                yield return StartCoroutine(WaitForGameTime(spawnInterval));
                yield return StartCoroutine("ShowWarning");
                currentSurvivalIem = Instantiate(survivalPrefabs[count]).GetComponent<SurvivalItem>();
                currentSurvivalIem.transform.parent = transform;
                currentSurvivalIem.transform.localPosition = Vector3.zero;
                currentSurvivalIem.Show();
                yield return StartCoroutine(WaitForGameTime(3));
                currentSurvivalIem.Fire();
                PlayerSnaker.Instance.CheckFire();
                for (int j = 0; j < Singleton<GameController>.Instance.enemySpawner.enemySnakerList.Count; j++)
                {
                    Singleton<GameController>.Instance.enemySpawner.enemySnakerList[j].CheckFire();
                }
                yield return StartCoroutine(WaitForGameTime(0.5f));
                Destroy(currentSurvivalIem.gameObject);
                count++;
            }
        }

        IEnumerator WaitForGameTime(float time)
        {
            var startTime = Singleton<GameController>.Instance.gameTime;
            // Waits until the controller's gameTime has dropped by at least time from its value at
            // the start.
            while (startTime - Singleton<GameController>.Instance.gameTime < time)
            {
                yield return 0;
            }
        }

        IEnumerator ShowWarning()
        {
            warningImg.gameObject.SetActive(true);
            // Resets the colour each time so the warning starts opaque white.
            warningImg.color = Color.white;
            yield return StartCoroutine(WaitForGameTime(3));
            warningImg.gameObject.SetActive(false);
        }

        public bool HasSnakerFired(Vector2 itemPos)
        {
            // Delegates to the hazard most recently spawned.
            return currentSurvivalIem.FireSuccess(itemPos);
        }
    }
}
