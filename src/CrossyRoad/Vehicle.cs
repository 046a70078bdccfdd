/*
 * Moves one pooled traffic object: a car, a log on water or a train. Each Init method activates
 * one model, places and orients the object, sizes its box collider and sets its speed. Update
 * moves it every frame and hands it back through RecycleVehicle once it has passed out of range.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CrossyRoad
{
    public class Vehicle : GameObjectCacher
    {
        public GameObject[] modelObjs;
        public Vector3[] modelColCenter;
        public Vector3[] modelColSize;

        float movingSpeed;
        /// <summary>
        /// Positions along a log where the player can stand; filled only by InitWater.
        /// </summary>
        public List<Vector3> woodStandPoints;

        public void Init(int modelIndex, Vector3 pos, float speed)
        {
            gameObject.name = "Car";
            modelObjs[modelIndex].SetActive(true);
            transform.localPosition = pos;
            // A vehicle spawned at positive z faces 0 degrees, one spawned elsewhere faces 180, so
            // moving along local -forward always carries it across z = 0 to the other side.
            transform.localEulerAngles = pos.z > 0 ? Vector3.zero : Vector3.up * 180;
            transform.localScale = Vector3.one;
            (collider as BoxCollider).size = modelColSize[modelIndex];
            (collider as BoxCollider).center = modelColCenter[modelIndex];
            movingSpeed = speed;
        }

        public void InitWater(Vector3 pos, float speed)
        {
            gameObject.name = "Wood";
            // Model 6 is the log; its collider is zeroed and its length along z is 3, 4 or 5,
            // because the integer Random.Range excludes 6.
            modelObjs[6].SetActive(true);
            transform.localPosition = pos;
            transform.localEulerAngles = pos.z > 0 ? Vector3.zero : Vector3.up * 180;
            transform.localScale = new Vector3(1, 1, Random.Range(3, 6));
            (collider as BoxCollider).size = Vector3.zero;
            (collider as BoxCollider).center = Vector3.zero;
            movingSpeed = speed;
            InitWoodStandPoints();
        }

        public void InitTrain(Vector3 pos, float speed)
        {
            gameObject.name = "Train";
            // Model 5 is the train, using collider entry 5 as cars do for their own index.
            modelObjs[5].SetActive(true);
            transform.localPosition = pos;
            transform.localEulerAngles = pos.z > 0 ? Vector3.zero : Vector3.up * 180;
            transform.localScale = Vector3.one;
            (collider as BoxCollider).size = modelColSize[5];
            (collider as BoxCollider).center = modelColCenter[5];
            movingSpeed = speed;
        }

        void Update()
        {
            // Moves the object along its own backward axis, so the rotation set in the Init
            // methods picks the direction.
            transform.Translate(-Vector3.forward * movingSpeed * Time.deltaTime, Space.Self);

            Vector3 playerPos = Singleton<Player>.Instance.transform.localPosition;
            // Recycles the object once the player is at least 6 units further along x.
            if(playerPos.x - transform.localPosition.x >= 6)
            {
                RecycleVehicle();
                return;
            }

            // The name set by the Init methods picks the despawn distance: 12 for cars and logs,
            // 30 for trains.
            if (!gameObject.name.Equals("Train"))
            {
                Vector3 pos = transform.localPosition;
                if(Mathf.Abs(pos.z) > 12)
                {
                    RecycleVehicle();
                    return;
                }
            }
            else
            {
                if(gameObject.name.Equals("Train") && Mathf.Abs(transform.localPosition.z) > 30)
                {
                    RecycleVehicle();
                    return;
                }
            }
        }

        /// <summary>
        /// Hides every model so the next Init shows only the one it activates, then returns this
        /// object to the vehicle pool.
        /// </summary>
        public void RecycleVehicle()
        {
            foreach (GameObject m in modelObjs)
            {
                m.SetActive(false);
            }
            Singleton<RoadsManager>.Instance.vehiclePool.Push(this);
        }

        /// <summary>
        /// Adds one point per unit of log length, centred on the log's origin, at height 0.8. A
        /// length of 3 gives z of -1, 0 and 1; a length of 4 starts at 0.5 - 2 = -1.5 and gives
        /// -1.5, -0.5, 0.5 and 1.5.
        /// </summary>
        void InitWoodStandPoints()
        {
            woodStandPoints = new List<Vector3>();
            float z = 0;
            if((int)transform.localScale.z % 2 == 1)
            {
                z = -Mathf.RoundToInt((transform.localScale.z - 1) / 2);
            }
            else
            {
                z = 0.5f - Mathf.RoundToInt(transform.localScale.z / 2);
            }

            for (int i = 0; i < Mathf.RoundToInt(transform.localScale.z); i++)
            {
                if(i > 0)
                {
                    z ++;
                }
                woodStandPoints.Add(new Vector3(0f, 0.8f, z));
            }
        }
    }
}
