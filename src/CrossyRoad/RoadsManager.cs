/*
 * Builds the endless course as pooled roads, one per integer x, and removes them behind the
 * player. Awake creates three pools and lays roads -4 to 5 as type 0. It then recycles the
 * obstacles at x ≥ 0 on z 0 and adds five random batches. UpdateRoads recycles roads and obstacles
 * more than 16 units behind the camera target, and adds one batch when fewer than 8 roads remain
 * ahead of it. Random road types never repeat twice in a row. Grass rows get fixed border
 * obstacles plus random inner ones chosen from plantTreePos.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CrossyRoad
{
    public class RoadsManager : Singleton<RoadsManager>
    {
        public ObjectPool<Road> roadPool;
        public ObjectPool<Obstacle> obstaclePool;
        public ObjectPool<Vehicle> vehiclePool;

        public GameObject roadPrefab;
        public Transform roadParent;

        public GameObject obstaclePrefab;
        public Transform obstacleParent;

        public GameObject vehiclePrefab;
        public Transform vehicleParent;

        public int               lastGeneratedType;
        /// <summary>
        /// The x of the last road built. GenerateRoads moves it forward, and each random batch
        /// starts one past it.
        /// </summary>
        public int               generatedRoadIndex = -5;
        private int              stepTypeIndex;
        private int              changeMapListIndex;
        [SerializeField]
        public List<int>         plantTreePos = new List<int>();
        /// <summary>
        /// Weights per road type, indexed by type and summing to 100.
        /// </summary>
        public static int[]      cChancesOfRoads = new int[] { 40, 30, 20, 10 };

        private void Awake()
        {
            roadPool = new ObjectPool<Road>();
            roadPool.Init(roadPrefab, 40, 10, roadParent, false);

            obstaclePool = new ObjectPool<Obstacle>();
            obstaclePool.Init(obstaclePrefab, 50, 10, obstacleParent, true);

            vehiclePool = new ObjectPool<Vehicle>();
            vehiclePool.Init(vehiclePrefab, 50, 10, vehicleParent, false);

            // Ten type-0 roads at x = -4 to 5, the first of which uses index -4.
            GenerateRoads(-4, 10, 0);

            List<Obstacle> obstacleList = obstaclePool.UsingList;
            List<Obstacle> needToRecycleObjs = obstacleList.FindAll(obj =>
            {
                // 将Player之前的所有树木回收
                return (obj.transform.localPosition.x >= 0) && (obj.transform.localPosition.z == 0);
            });
            foreach (var obj in needToRecycleObjs)
            {
                obj.RecycleObstacle();
            }

            // After the fixed start, the five random batches begin at x = 6.
            GenerateRoadRandomly(5);
        }

        public void GenerateRoadRandomly(int times)
        {
            int i = 0;
            while (i < times)
            {
                i++;
                int type = GetRoadTypeRandomly();
                // The integer Random.Range excludes the maximum, so each batch is 1 to 4 roads
                // long.
                int roadCount = Random.Range(1, 5);
                GenerateRoads(++generatedRoadIndex, roadCount, type);
            }
        }

        public void GenerateRoads(int startRoad, int roadCount, int roadType)
        {
            for (int i = startRoad; i < startRoad + roadCount; i++)
            {
                Road road = roadPool.Pop(true);
                road.Init(i, roadType);
                generatedRoadIndex = i;
            }
        }

        public void GenerateGrassWithObstacles(int xPos, int minCount, int maxCount)
        {
            // The maximum is exclusive, so count runs from minCount to maxCount-1.
            int count = Random.Range(minCount, maxCount);
            List<int> posZList = PlantTreeRandomlyWithThePosX(count);
            // Scans z from -7 to 7. Columns at |z| ≥ 5 always get an obstacle, six in all. Columns
            // -4 to 4 get one only if they are in the chosen list.
            for (int i = -7; i <= 7; i++)
            {
                Vector3 pos = new Vector3(xPos, 0.5f, i);
                if ((i <= -5) || (i >= 5))
                {
                    PlaceAObstacle(pos);
                    continue;
                }
                int index = posZList.FindIndex(it => it == i);
                if (index >= 0)
                {
                    PlaceAObstacle(pos);
                    continue;
                }
            }
        }

        public void PlaceAObstacle(Vector3 pos)
        {
            Obstacle obstacle = obstaclePool.Pop(true);
            obstacle.Init(pos);
        }
        
        public void UpdateRoads()
        {
            List<Road> roadList = roadPool.UsingList;
            List<Road> needToRecycleRoad = roadList.FindAll(obj =>
            {
                // A road is recycled once it is more than 16 units behind the camera target.
                float len = Singleton<Player>.Instance.camTarget.localPosition.x - obj.transform.localPosition.x;
                return len > 16;
            });
            foreach (var obj in needToRecycleRoad)
            {
                obj.RecycleRoad();
            }

            List<Obstacle>  obstacleList = obstaclePool.UsingList;
            List<Obstacle> needToRecycleObjs = obstacleList.FindAll(obj =>
            {
                float len = Singleton<Player>.Instance.camTarget.localPosition.x - obj.transform.localPosition.x;
                return len > 16;
            });
            foreach (var obj in needToRecycleObjs)
            {
                obj.RecycleObstacle();
            }

            // With generatedRoadIndex 20 and camera target x 13, the distance is 7, so one more
            // batch is built.
            float distance = generatedRoadIndex - Singleton<Player>.Instance.camTarget.localPosition.x;
            if (distance < 8)
            {
                GenerateRoadRandomly(1);
            }
        }

        public Road.RoadType GetNextRoadType(Vector3 dir)
        {
            Road road = roadPool.UsingList.Find(obj =>
            {
                // Finds the active road at the player's x plus the step direction by comparing x
                // values approximately.
                return Mathf.Approximately(obj.transform.position.x, Singleton<Player>.Instance.transform.localPosition.x + dir.x);
            });

            return road.roadType;
        }

        public Road.RoadType GetCurrentRoadType()
        {
            Road road = roadPool.UsingList.Find(obj =>
            {
                return Mathf.Approximately(obj.transform.position.x, Singleton<Player>.Instance.transform.localPosition.x);
            });

            return road.roadType;
        }

        /// <summary>
        /// Picks a type other than the last one, weighted by cChancesOfRoads with the last type's
        /// share removed. Example with last = 0: sum = 60, chance in 0..59; chance &lt;= 30 gives type 1,
        /// 31..50 type 2, otherwise type 3.
        /// </summary>
        private int GetRoadTypeRandomly()
        {
            int sum = 100 - cChancesOfRoads[lastGeneratedType];
            int chance = Random.Range(0, sum);
            int roadType = 0;
            while (true)
            {
                if (roadType == lastGeneratedType)
                {
                    roadType++;
                }
                else
                {
                    // A chance equal to a type's weight still selects that type, because only a
                    // larger chance moves on.
                    if (cChancesOfRoads[roadType] < chance)
                    {
                        chance -= cChancesOfRoads[roadType];
                        roadType++;
                        continue;
                    }
                    break;
                }
            }
            // Stored so the next call removes this type's weight and cannot pick it again.
            lastGeneratedType = roadType;

            return roadType;
        }

        private List<int> PlantTreeRandomlyWithThePosX(int posCount)
        {
            // For 9 or more, returns the plantTreePos list itself rather than a shuffled subset.
            if (posCount >= 9)
            {
                return plantTreePos;
            }
            var shuffled = RandomSortList<int>(plantTreePos);
            // Keeps the first posCount entries of the shuffled copy. For example, posCount 3
            // yields three distinct z positions.
            int i = posCount;
            while (i < shuffled.Count)
            {
                shuffled.RemoveAt(i);
            }
            return shuffled;
        }

        public List<T> RandomSortList<T>(List<T> list)
        {
            // Seeded from Unity's Random, so the shuffle follows Unity's random state.
            System.Random random = new System.Random(Random.Range(-9999, 9999));
            List<T> newList = new List<T>();
            foreach (T item in list)
            {
                // Inserts each item at a random slot among the current count+1, which builds a
                // shuffled copy and leaves the source list untouched.
                newList.Insert(random.Next(newList.Count + 1), item);
            }
            return newList;
        }

        private void LogList(List<int> list)
        {
            // Logs the values separated by spaces, with a trailing space.
            string str = string.Empty;
            foreach (var item in list)
            {
                str += string.Format("{0} ", item);
            }
            Debug.Log(str);
        }
    }
}
