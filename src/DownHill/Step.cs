/*
 * Each Step is one pooled tile of the downhill staircase. Init places the tile and StepTypeInit
 * sets it up for its type: it shows the matching model, sets its facing, starts repeating spike
 * animations or a fire effect, and shows a tree or pickup. On road and animal-track tiles it also
 * spawns a moving object, unless a neighbouring tile of the same group already has one. The floor
 * and slot live only in the object name as "floor,step", and all position and neighbour logic
 * parses or matches that name. RevertToStartState undoes what StepTypeInit switched on before the
 * tile goes back to the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace DownHill
{
    public class Step : GameObjectCacher
    {
        /// <summary>
        /// Values are grouped by tens, because CheckIsInSameType compares value / 10. The numeric
        /// value also indexes stepModels, so the gaps in the numbering matter.
        /// </summary>
        public enum StepType
        {
            Sand,
            Grass,
            WaterLeft = 8,
            WaterRight,
            Star,
            Antidote,
            Shield,
            Treasure,
            Tree = 20,
            Obstacle,
            Fragile = 30,
            Broken,
            Stick,
            Inverse,
            HorizontalSpikeBoth = 40,
            HorizontalSpikeLeft,
            HorizontalSpikeRight,
            VerticalSpike,
            TNT = 46,//44, 45 暂时未使用
            Fire,
            Poison,
            Bus = 50,
            Bear,
            RoadLeftStart = 60,
            RoadRightStart,
            RoadLeft,
            RoadRight,
            RoadLeftEnd,
            RoadRightEnd,
            RoadMiddleUp,
            RoadMiddleDown,
            RoadMiddleLeft,
            RoadMiddleRight,
            AnimalTrackLeft = 70,
            AnimalTrackRight
        }

        /// <summary>
        /// Euler angles about the y axis. They turn a tile so that directional models such as road
        /// pieces, water edges and right-hand spikes face the other way.
        /// </summary>
        public static Vector3 cFaceUpDir = new Vector3 (0, 180, 0);
        public static Vector3 cFaceRightDir = new Vector3 (0, 270, 0);
        /// <summary>
        /// Units per second that a collapsing tile sinks, applied in Update.
        /// </summary>
        public const float cStepCollapsingSpeed = 8;
        public StepType stepType;
        /// <summary>
        /// Indexed by the numeric StepType, so it needs an entry at every value the map can
        /// produce, up to 71.
        /// </summary>
        public GameObject[] stepModels;
        /// <summary>
        /// Slots used by StepTypeInit: 0 and 1 are tree variants, 2 the obstacle, 3 star, 4
        /// antidote and 5 shield.
        /// </summary>
        public GameObject[] trees;
        /// <summary>
        /// Index 0 is the vertical spike, 1 the single horizontal spike, and 2 and 3 the pair used
        /// by HorizontalSpikeBoth. The same indices select from the three position arrays below.
        /// </summary>
        public Transform[] spikes;
        public GameObject deadTNT;
        public GameObject openedBox;
        public Vector3 spawnPos;
        /// <summary>
        /// Set once this road tile has spawned or joined a moving object. FindRoadsNearby reads it
        /// on neighbours so that a connected road gets only one spawner.
        /// </summary>
        public bool getMovingObjOnRoad = false;
        
        /// <summary>
        /// Starts at 2, so the first both-sided cast toggles to spike 3.
        /// </summary>
        private int spikeBothIndex = 2;
        /// <summary>
        /// Per spike index, the local position at rest. spikeHalfPos holds the wind-up point and
        /// spikeTargetPos the fully extended point.
        /// </summary>
        private Vector3[] spikeStartPos = new Vector3[] {
            new Vector3 (0, -0.3f, 0), new Vector3 (0f, 0.5f, -0.8f),
            new Vector3 (0, 0.5f, -0.6f), new Vector3 (0.6f, 0.5f, 0f)
        };
        private Vector3[] spikeHalfPos = new Vector3[] {
            new Vector3 (0, -0.5f, 0), new Vector3 (0f, 0.5f, -1),
            new Vector3 (0, 0.5f, -0.7f), new Vector3 (0.7f, 0.5f, 0f)
        };
        private Vector3[] spikeTargetPos = new Vector3[] {
            new Vector3 (0, 0.45f, 0), new Vector3 (0f, 0.5f, 0f),
            new Vector3 (0, 0.5f, 0f), new Vector3 (0f, 0.5f, 0f)
        };
        /// <summary>
        /// Kept so that RevertToStartState can hide the fire effect this tile started.
        /// </summary>
        private GameObject effectObj;
        public bool isCollapsing = false;

        //当前step所属楼层ID
        public int floorIndex {
            get {
                // Expects the name set by Init. A name without a comma or with non-numeric parts
                // makes the parse throw.
                string[] strs = name.Split (new char[]{ ',' });
                return int.Parse (strs [0]);
            }
        }
        //当前step在所属楼层index
        public int stepIndex {
            get {
                string[] strs = name.Split (new char[]{ ',' });
                return int.Parse (strs [1]);
            }
        }

        public void Init (int _floorIndex, int _stepIndex, int sType)
        {
            name = _floorIndex + "," + _stepIndex;
            // floorIndex here reads back the name set on the line above. Both halvings are integer
            // divisions truncating toward zero. For example, floor 2 step 1 gives (0, -2, -2) and
            // floor 3 step 1 gives (0, -3, -3): odd floors sit one unit further back.
            transform.position = new Vector3 (-floorIndex / 2 + _stepIndex, -_floorIndex, -_floorIndex / 2 - _stepIndex - _floorIndex % 2);
            stepType = (StepType)sType;
            // Records the placed position before any type-specific setup.
            spawnPos = this.transform.position;
            StepTypeInit ();

        }
        public void StepTypeInit ()
        {
            // Turns on the model for this type. RevertToStartState must later see the same
            // stepType to turn it off again.
            stepModels [(int)stepType].SetActive (true);
            switch (stepType) {
            case StepType.RoadRightStart: 
            case StepType.RoadRight: 
            case StepType.RoadMiddleRight: 
            case StepType.WaterRight:
                transform.eulerAngles = cFaceRightDir;
                break;
            case StepType.RoadMiddleUp: 
            case StepType.RoadLeftEnd: 
                transform.eulerAngles = cFaceUpDir;
                break;
            case StepType.RoadMiddleLeft:
            case StepType.RoadRightEnd: 
                transform.eulerAngles = 90 * Vector3.up;
                break;
            case StepType.HorizontalSpikeBoth:
                // The random first delay of 0 to 2 seconds keeps neighbouring spike tiles from
                // firing in sync.
                InvokeRepeating ("CastHorizontalSpikeBothAnimation", UnityEngine.Random.Range (0, 2f), 1.5f);
                break;
            case StepType.VerticalSpike:
                InvokeRepeating ("CastVerticalAnimation", UnityEngine.Random.Range (0, 2f), 2.5f);
                break;
            case StepType.HorizontalSpikeRight:
                transform.eulerAngles = cFaceRightDir;
                // Rotating the tile lets the same spike 1 serve the right-hand variant.
                InvokeRepeating ("CastHorizontalSpikeAnimation", UnityEngine.Random.Range (0, 2f), 2.5f);
                break;
            case StepType.HorizontalSpikeLeft:
                InvokeRepeating ("CastHorizontalSpikeAnimation", UnityEngine.Random.Range (0, 2f), 2.5f);
                break;
            case StepType.Fire:
                effectObj = Singleton<EffectManager>.Instance.PlayEffect ("fire", transform.position + 1 * Vector3.up, true);
                break;
            case StepType.Tree:
                // The integer Random.Range excludes its upper bound, so this picks tree 0 or 1.
                trees [UnityEngine.Random.Range (0, 2)].SetActive (true);
                break;
            case StepType.Obstacle:
                trees [2].SetActive (true);
                break;
            case StepType.Star:
                trees [3].SetActive (true);
                break;
            case StepType.Antidote:
                trees [4].SetActive (true);
                break;
            case StepType.Shield:
                trees [5].SetActive (true);
                break;
            }
            // Covers both the road types (60 to 69) and the animal tracks (70 and 71).
            if (stepType >= StepType.RoadLeftStart) {
                if (FindRoadsNearby ()) {
                    getMovingObjOnRoad = true;
                } else {
                    // Spawns the moving object one unit above this tile and hands the tile to its
                    // AI as the starting point.
                    GameObject movingObj = Instantiate (Singleton<GameCtrl>.Instance.stepManager.busPrefab);
                    movingObj.transform.position = transform.position + Vector3.up;
                    MovingAI ai = movingObj.GetComponent<MovingAI> ();
                    if (stepType >= StepType.AnimalTrackLeft) {
                        // Animal tracks show display 0. Roads show display 1 or 2, since Range(1,
                        // 3) excludes 3.
                        ai.displayObjs [0].SetActive (true);
                    } else {
                        ai.displayObjs [UnityEngine.Random.Range (1, 3)].SetActive (true);
                    }
                    ai.standingStep = this;
                    ai.StartCoroutine (ai.StartAIJumping ());
                    getMovingObjOnRoad = true;
                
                }
            
            }



        }

        /// <summary>
        /// Reverts the tile's visuals and flags without touching stepType, so it must run before a
        /// new Init changes the type. Position and name are left for Init to overwrite.
        /// </summary>
        public void RevertToStartState ()
        {

            CancelInvoke ();
            isCollapsing = false;
            getMovingObjOnRoad = false;
            // Needed because StepTypeInit rotates only some types, and a pooled tile may come back
            // as a type that expects no rotation.
            transform.eulerAngles = Vector3.zero;
            foreach (GameObject tree in trees) {
                if (tree.activeSelf) {
                    tree.SetActive (false);
                }
            }
            stepModels [(int)stepType].SetActive (false);
            if (effectObj) {
                effectObj.SetActive (false);
            }
            if (deadTNT.activeSelf) {
                deadTNT.SetActive (false);
            }
            if (openedBox.activeSelf) {
                openedBox.SetActive (false);
            }

        }

        // Update is called once per frame
        void Update ()
        {
            if (isCollapsing) {
                // Translate works in local space, but the tile is only ever rotated about y, so
                // local down is still world down.
                transform.Translate (cStepCollapsingSpeed * Vector3.down * Time.deltaTime);
            }
        }

        public bool CheckIfStepIsAObstacle ()
        {
            // Only Tree and Obstacle tiles block movement; every other type returns false.
            if (stepType == StepType.Tree || stepType == StepType.Obstacle) {
                return true;
            }    
            return false;
        }


        private void CastVerticalAnimation ()
        {

            StartCoroutine (SpikeAnimation (0));

        }

        private void CastHorizontalSpikeAnimation ()
        {
            StartCoroutine (SpikeAnimation (1));
        }

        private void CastHorizontalSpikeBothAnimation ()
        {
            // Alternates between spikes 2 and 3 on each 1.5-second call, so each side fires every
            // 3 seconds.
            spikeBothIndex = spikeBothIndex != 2 ? 2 : 3;
            StartCoroutine (SpikeAnimation (spikeBothIndex));
        }

        /// <summary>
        /// Moves one spike in three phases. It winds up from start to half in about 0.2 s, strikes
        /// to target in about 0.125 s, holds for 0.5 s, then retracts in about a third of a second.
        /// </summary>
        public IEnumerator SpikeAnimation (int index)
        {

            float progress = 0;
            Vector3 startPos = spikeStartPos [index];
            Vector3 halfPos = spikeHalfPos [index];
            Vector3 targetPos = spikeTargetPos [index];
            while (progress < 1) {
                progress += 5 * Time.deltaTime;
                spikes [index].localPosition = Vector3.Lerp (startPos, halfPos, progress);
                yield return 0;
            }
            progress = 0;
            while (progress < 1) {
                progress += 8 * Time.deltaTime;
                spikes [index].localPosition = Vector3.Lerp (halfPos, targetPos, progress);
                yield return 0;
            }        
            yield return new WaitForSeconds (.5f);
            // progress leaves the strike loop at 1 or slightly above, and Lerp clamps its t value.
            // The retract therefore runs straight from target back to start.
            while (progress > 0) {
                progress -= 3 * Time.deltaTime;
                spikes [index].localPosition = Vector3.Lerp (startPos, targetPos, progress);
                yield return 0;
            }
        }

        /// <summary>
        /// Looks one tile away in each of four diagonal directions. It returns true as soon as a
        /// same-group neighbour already carries a moving object.
        /// </summary>
        public bool FindRoadsNearby ()
        {
            Vector3 leftDir = Vector3.down + Vector3.left;
            Vector3 belowDir = Vector3.down + Vector3.back;
            Vector3 rightDir = Vector3.up + Vector3.right;
            Vector3 topDir = Vector3.up + Vector3.forward;

            // ChangeStandingStep returns the tile it was given when no suitable neighbour exists,
            // hence the comparison with this.
            Step leftStep = ChangeStandingStep (this, leftDir);

            if (leftStep != this && leftStep.getMovingObjOnRoad) {
                return true;
            }

        
            Step belowStep = ChangeStandingStep (this, belowDir);
            if (belowStep != this && belowStep.getMovingObjOnRoad) {
                return true;
            }

            Step rightStep = ChangeStandingStep (this, rightDir);
            if (rightStep != this && rightStep.getMovingObjOnRoad) {
                return true;
            }

            Step topStep = ChangeStandingStep (this, topDir);
            if (topStep != this && topStep.getMovingObjOnRoad) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A negative dir.y moves to the next floor down (floorIndex + 1). The slot shifts only for
        /// an x move on an even floor (-1) or a z move on an odd floor (+1). For example, from
        /// "2,3" the left direction gives "3,2" and the below direction gives "3,3".
        /// </summary>
        public Step ChangeStandingStep (Step current, Vector3 dir)
        {
            int newFloorIndex = current.floorIndex - (int)dir.y;
            int newStepIndex = current.stepIndex;
    
            if (dir.x != 0 && current.floorIndex % 2 == 0) {
                newStepIndex -= 1;
            } else if (dir.z != 0 && current.floorIndex % 2 == 1) {
                newStepIndex += 1;
            }
            // A linear search of the active pool by name, so it finds only tiles currently placed.
            Step target = Singleton<GameCtrl>.Instance.stepManager.stepPool.UsingList.Find (obj => obj.name == newFloorIndex + "," + newStepIndex);

            // A missing tile, or one in a different type group, leaves the caller on the current
            // tile.
            if(target && target.CheckIsInSameType(current)){
                return target;
            }

            return current;
        }

        public bool CheckIsInSameType (Step other)
        {
            // Groups types by tens. RoadLeft (62) and RoadRightEnd (65) match, while RoadLeft and
            // AnimalTrackLeft (70) do not.
            if ((int)other.stepType / 10 == (int)stepType / 10) {
                return true;
            }
            return false;

        }

        /// <summary>
        /// A flood fill that marks every connected, not-yet-marked tile on the floors directly
        /// above and below, regardless of type.
        /// </summary>
        private void FindRoadsIn4DirAndMarkMovingObj ()
        {
            List<Step> usingSteps = Singleton<GameCtrl>.Instance.stepManager.stepPool.UsingList;
            List<Step> findRoads = new List<Step> ();
            // Even floors have one more slot than odd floors, so their diagonal neighbours sit at
            // slots stepIndex-1 and stepIndex. Odd floors use stepIndex and stepIndex+1.
            if (floorIndex % 2 == 0) {
                int newFloorIndex = floorIndex + 1;
                int newStepIndex = stepIndex - 1;

                Step target = usingSteps.Find (obj => obj.name == newFloorIndex + "," + newStepIndex && !obj.getMovingObjOnRoad);
                if (target != null) {
                    findRoads.Add (target);
                
                }
            
                newFloorIndex = floorIndex + 1;
                newStepIndex = stepIndex;

                Step target2 = usingSteps.Find (obj => obj.name == newFloorIndex + "," + newStepIndex && !obj.getMovingObjOnRoad);
                
                if (target2 != null) {
                    findRoads.Add (target2);                 
                }


                newFloorIndex = floorIndex - 1;
                newStepIndex = stepIndex - 1;

                Step target3 = usingSteps.Find (obj => obj.name == newFloorIndex + "," + newStepIndex && !obj.getMovingObjOnRoad);
                if (target3 != null) {
                    findRoads.Add (target3);                 
                }

                newFloorIndex = floorIndex - 1;
                newStepIndex = stepIndex;
                
                Step target4 = usingSteps.Find (obj => obj.name == newFloorIndex + "," + newStepIndex && !obj.getMovingObjOnRoad);
                if (target4 != null) {
                    findRoads.Add (target4);                 
                }
            } else if (floorIndex % 2 == 1) {

                int newFloorIndex = floorIndex + 1;
                int newStepIndex = stepIndex;
                
                Step target = usingSteps.Find (obj => obj.name == newFloorIndex + "," + newStepIndex && !obj.getMovingObjOnRoad);
                if (target != null) {
                    findRoads.Add (target);                 
                }
                
                newFloorIndex = floorIndex + 1;
                newStepIndex = stepIndex + 1;
                
                Step target2 = usingSteps.Find (obj => obj.name == newFloorIndex + "," + newStepIndex && !obj.getMovingObjOnRoad);
                if (target2 != null) {
                    findRoads.Add (target2);                 
                }
                
                newFloorIndex = floorIndex - 1;
                newStepIndex = stepIndex;
                
                Step target3 = usingSteps.Find (obj => obj.name == newFloorIndex + "," + newStepIndex && !obj.getMovingObjOnRoad);
                if (target3 != null) {
                    findRoads.Add (target3);                 
                }
                
                newFloorIndex = floorIndex - 1;
                newStepIndex = stepIndex + 1;
                
                Step target4 = usingSteps.Find (obj => obj.name == newFloorIndex + "," + newStepIndex && !obj.getMovingObjOnRoad);
                if (target4 != null) {
                    findRoads.Add (target4);                 
                }
                
            }
            // Each tile is marked before recursing, and the searches skip marked tiles, so no tile
            // is expanded twice.
            foreach (var item in findRoads) {
                item.getMovingObjOnRoad = true;
                item.FindRoadsIn4DirAndMarkMovingObj ();
            }

        }

        /// <summary>
        /// Wobbles the tile in two phases. The first lasts 0.6 s, tilting up to 5 degrees and
        /// bobbing 0.15 units; the second lasts about a third of a second, tilting up to 10
        /// degrees.
        /// </summary>
        public IEnumerator ShakeTNT (Action<Vector3> onExplode)
        {
            Vector3 originalPos = transform.position;
            float t = 0;
            //中间摇晃
            while (t < 6) {
                transform.localEulerAngles = new Vector3 (Mathf.PingPong (t, 1) * 10 - 5, 0, Mathf.PingPong (t, 1) * 10 - 5);
                transform.position = new Vector3 (transform.position.x, originalPos.y + (Mathf.PingPong (t, 1) * 0.3f - 0.15f), transform.position.z);
                t += Time.deltaTime * 10;
                yield return 0;
            }
            t = 0;
            //快速摇晃
            while (t < 10) {
                transform.localEulerAngles = new Vector3 (Mathf.PingPong (t, 1) * 20 - 10, 0, Mathf.PingPong (t, 1) * 20 - 10);
                transform.position = new Vector3 (transform.position.x, originalPos.y + (Mathf.PingPong (t, 1) * 0.3f - 0.15f), transform.position.z);
                t += Time.deltaTime * 30;
                yield return 0;
            }
            transform.localEulerAngles = Vector3.zero;
            transform.position = originalPos;
            // The callback gets the pre-shake position and runs before the effect plays and the
            // model is swapped for the destroyed one.
            if (onExplode != null) {
                onExplode (originalPos);
            }
            Singleton<EffectManager>.Instance.PlayEffect ("tnt", originalPos, true);
            stepModels [(int)stepType].SetActive (false);
            deadTNT.SetActive (true);
        }
    }
}
