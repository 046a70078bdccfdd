/*
 * Places a pooled obstacle at a given position with one model shown. Init picks model 0 or 1 at
 * random, and InitWater always uses model 3. RecycleObstacle hides the models and pushes the
 * object back onto the RoadsManager pool.
 */
using UnityEngine;

namespace CrossyRoad
{
    public class Obstacle : GameObjectCacher
    {
        public GameObject[] modelObjs;     
        /// <summary>
        /// 初始化
        /// </summary>
        public void Init(Vector3 pos)
        {
            //随机产生障碍
            int modelIndex = Random.Range(0, 2);
            modelObjs[modelIndex].SetActive(true);
            transform.position = pos;
        }

        public void InitWater(Vector3 pos)
        {
            modelObjs[3].SetActive(true);           
            transform.position = pos;
        }
        /// <summary>
        /// 回收障碍
        /// </summary>
        public void RecycleObstacle()
        {
            // Every model is hidden here so that the next Init or InitWater leaves exactly one
            // model visible.
            foreach(var go in modelObjs)
            {
                go.SetActive(false);
            }
            Singleton<RoadsManager>.Instance.obstaclePool.Push(this);
        }

    }
}
