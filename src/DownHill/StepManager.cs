/*
 * Map templates read from a text asset supply a stream of step-type numbers. GenerateFloors pops
 * tiles from a pool and consumes those numbers in order across floors. When a template runs out,
 * it switches to a randomly chosen other template. Once the floor span grows too large, the oldest
 * floor is reverted and returned to the pool. Awake must create the pool before Start generates
 * the first floors.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace DownHill
{
    public class StepManager : MonoBehaviour
    {
        /// <summary>
        /// Number of floors built at start. It is also the span beyond which the oldest floor is
        /// recycled.
        /// </summary>
        const int cExistFloorCount = 13;

        public ObjectPool<Step> stepPool;
        public GameObject stepPrefab;
        public Transform stepParent;
        public GameObject busPrefab;
        string[] currentUsingMap;
        int startFloorIndex;
        int lastFloorIndex;
        int stepTypeIndex;
        int changeMapListIndex;
        List<string[]> stepMapsList = new List<string[]> ();
        public TextAsset mapText;

        void Awake ()
        {
            stepPool = new ObjectPool<Step> ();
            stepPool.Init (stepPrefab, 80, 10, stepParent, false);
        }

        // Use this for initialization
        void Start ()
        {
            ReadDownHillMap ();
            // Template 0 is used only for the opening floors. GetNewMapTemplate never picks it
            // again.
            currentUsingMap = stepMapsList [0];
            GenerateFloors (0, cExistFloorCount);	
            // "0,2" is the middle of the five slots on floor 0.
            Singleton<Player>.Instance.standingStep = stepPool.UsingList.Find (obj => obj.name == "0,2");

        }

        /// <summary>
        /// Generates the next floor.
        /// </summary>
        public void GenerateNextFloor ()
        {
            GenerateFloors (lastFloorIndex + 1, 1);
        }

        public IEnumerator RecycleStartFloor ()
        {
            // The trailing comma stops floor 1 from matching "12,". FindAll builds a separate
            // list, so recycling does not disturb this loop.
            var startFloorSteps = stepPool.UsingList.FindAll (obj => obj.name.StartsWith (startFloorIndex + ",")).GetEnumerator ();
            while (startFloorSteps.MoveNext()) {
                var step = startFloorSteps.Current;
                step.RevertToStartState ();
                stepPool.Recycle (step);
            }
            
            startFloorIndex++;
            yield return null;
        }

        /// <summary>
        /// 创建楼板物体
        /// </summary>
        /// <param name="startFloor">Start floor.</param>
        /// <param name="floorCount">Floor count.</param>
        public void GenerateFloors (int startFloor, int floorCount)
        {
            for (int i = startFloor; i < startFloor + floorCount; i++) {


                //对于偶数的楼层index,生成的道路数量比奇数楼层的多1
                int stepCount = i % 2 == 0 ? 5 : 4;
                for (int j = 0; j < stepCount; j++) {
                    // Checked before each tile, so a template switch can happen partway through a
                    // floor.
                    if (stepTypeIndex >= currentUsingMap.Length) {
                        changeMapListIndex = stepTypeIndex;
                        currentUsingMap = GetNewMapTemplate ();
                        stepTypeIndex = 0;
                    }
                    Step temStep = stepPool.Pop (true);
                    int stepType = 1;
                    stepType = int.Parse (currentUsingMap [stepTypeIndex]);
                    temStep.Init (i, j, stepType);
                    stepTypeIndex++;
                }
                
            }
            lastFloorIndex = floorCount + startFloor - 1;
            // After Start, lastFloorIndex is 12. Adding floor 13 gives 13 - 0, which recycles
            // nothing, while floor 14 gives 14, which recycles floor 0. Each call recycles at most
            // one floor.
            if (lastFloorIndex - startFloorIndex > cExistFloorCount) {
                StartCoroutine (RecycleStartFloor ());
            }
        }

        //数组打乱
        public List<T> RandomSortList<T> (List<T> list)
        {
            System.Random random = new System.Random ();
            List<T> newList = new List<T> ();
            foreach (T item in list) 
                newList.Insert (random.Next (newList.Count + 1), item);
            return newList;
        }

        //随机一个新的地图模板
        public string[] GetNewMapTemplate ()
        {
            //选择模板的中间部分
            int tryCount = 0;
            string[] newMapTemplate = currentUsingMap;
            // Compares by reference and draws only from index 1 upward. After 10 draws that all
            // return the current template, it gives up and logs an error.
            while (newMapTemplate == currentUsingMap && tryCount < 10) {
                newMapTemplate = stepMapsList [UnityEngine.Random.Range (1, stepMapsList.Count)];
                tryCount++;
            }
            if (tryCount >= 10) {
                Debug.LogError ("Error to find a different map template!!");
            }
            return newMapTemplate;
        }

        /// <summary>
        /// 读取地图数据
        /// </summary>
        public void ReadDownHillMap ()
        {
            string mapStr = mapText.text;
            // A "#" separates templates. Each template is split into step-type tokens on spaces
            // and newlines.
            string[] strs = mapStr.Split (new string[]{ "#" }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < strs.Length; i++) {
                stepMapsList.Add (strs [i].Split (new string[]{ " ", "\n" }, StringSplitOptions.RemoveEmptyEntries));
            }
            foreach (var item in stepMapsList) {
                SGDebug.Log (item);
            }

        }
    }

}
