/*
 * Creates, places and recycles enemy snakes. InitEnemy is a coroutine that makes maxEnemyCount
 * enemies one frame apart and places each at a random point. Dead enemies are queued through
 * AddDeadEnemy. Update revives the oldest queued one after more than 5 seconds. GetRandomPosition
 * keeps drawing points until one lies at least 10 units from the player and from every other
 * listed enemy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Snaker;

namespace Snaker
{
    public class EnemySpawner : MonoBehaviour
    {
        public List<EnemySnaker> enemySnakerList;
        public const int maxEnemyCount = 9;
        public GameObject enemyPrefab;

        float timer;
        List<EnemySnaker> deadEnemySnakerList = new List<EnemySnaker>();
        void Update()
        {
            timer += Time.deltaTime;
            // The timer keeps growing while nobody is dead, so after a long calm the first
            // reported death is respawned on the very next frame, and only then is the timer
            // reset.
            if (timer > 5f && deadEnemySnakerList.Count > 0)
            {
                SpawnNewEnemy();
                timer = 0;
            }
        }
        public IEnumerator InitEnemy()
        {
            for (int i = 0; i < maxEnemyCount; i++)
            {
                GameObject go = Instantiate(enemyPrefab);
                go.layer = LayerMask.NameToLayer("Enemy");
                go.transform.parent = transform;
                go.name = "Enemy" + i;
                EnemySnaker es = go.GetComponentInChildren<EnemySnaker>();
                es.transform.position = GetRandomPosition(es);
                enemySnakerList.Add(es);
                go.SetActive(true);
                es.Init();
                // Yielding here spreads the instantiation over frames, one enemy each.
                yield return new WaitForEndOfFrame();
            }
            // Anything reported dead while the coroutine was still running is dropped here.
            deadEnemySnakerList.Clear();
        }

        public void AddDeadEnemy(EnemySnaker es)
        {
            // This keeps one enemy that is reported twice from being revived twice.
            if (!deadEnemySnakerList.Contains(es))
            {
                deadEnemySnakerList.Add(es);
            }
        }

        void SpawnNewEnemy()
        {
            // The queue is first in, first out, so the earliest death is revived first.
            EnemySnaker es = deadEnemySnakerList[0];

            if (es != null)
            {
                es.transform.position = GetRandomPosition(es);
                // The EnemySnaker sits on a child of the prefab root, so the root object that
                // InitEnemy activated is the one switched back on.
                es.transform.parent.gameObject.SetActive(true);
                es.Init();
                deadEnemySnakerList.Remove(es);
            }
        }
        /// <summary>
        /// 获取一个远离其他蛇的随机位置
        /// </summary>
        public Vector2 GetRandomPosition(EnemySnaker currentEnemy)
        {
            Vector2 position = GameController.Instance.cAlivingBoundary.RandomArea(Vector2.one * 5);

            // Squared distances are compared against 100 to avoid a square root. A point 6 and 8
            // units away gives 36+64=100, which is not below 100, so it is accepted. A rejected
            // point recurses with no limit on attempts.
            if (Vector2.SqrMagnitude(new Vector2(position.x - PlayerSnaker.Instance.transform.position.x, position.y - PlayerSnaker.Instance.transform.position.y)) < 10 * 10)
            {
                return GetRandomPosition(currentEnemy);
            }

            foreach (EnemySnaker es in enemySnakerList)
            {
                // The enemy being placed is skipped, so its own old position never blocks it.
                if (es != currentEnemy)
                {
                    if (Vector2.SqrMagnitude(new Vector2(position.x - es.transform.position.x, position.y - es.transform.position.y)) < 10 * 10)
                    {
                        return GetRandomPosition(currentEnemy);
                    }
                }
            }
            return position;
        }
    }
}
