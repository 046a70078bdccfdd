/*
 * Keeps a pool of food objects topped up over time. After each spawn it waits spawnRate seconds.
 * It reuses any inactive pooled object before instantiating a new one as a child of this spawner,
 * and stops growing at maxCount. OnEnable starts with a new empty pool each time.
 */
namespace Snaker
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class FoodSpawner : MonoBehaviour
    {
        public int maxCount = 50;

        public float spawnRate = 0.5f;

        public List<GameObject> foodList;

        public GameObject foodPrefab;

        private void OnEnable()
        {
            foodList = new List<GameObject>();
            StartCoroutine("SpawnFood");
        }

        IEnumerator SpawnFood()
        {
            while (true)
            {
                GameObject food = foodList.Find(delegate (GameObject obj) { return !obj.activeSelf; });
                // When the pool is full and everything is active, the loop waits one frame and
                // searches again.
                if (food == null && foodList.Count == maxCount)
                {
                    yield return 0;
                }
                else
                {
                    if (food != null)
                    {
                        food.SetActive(true);
                    }
                    else
                    {
                        food = Instantiate(foodPrefab);
                        food.transform.parent = transform;
                        foodList.Add(food);
                    }

                    yield return new WaitForSeconds(spawnRate);
                }
            }
        }

    }
}
