/*
 * Configures a pooled lane at x = index as one of four types, enabling that type's model and
 * scheduling spawns with InvokeRepeating: cars in batches, floating wood, or a train after a
 * warning light. The create methods set the shared fields spawnPos, vehicleSpeed, count,
 * modelIndex and interval, which the repeating callbacks then read. RecycleRoad cancels the
 * invokes by method name and pushes the lane back to RoadsManager's pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace CrossyRoad
{
	public class Road : GameObjectCacher {
		/// <summary>
		/// The enum values are used as indices into roadModels, so it needs one model per type.
		/// </summary>
		public enum RoadType{
			Grass = 0,
			Road = 1,
			Water = 2,
			Railway = 3,
		}

		public RoadType roadType;
		public GameObject[] roadModels;
		public Material[] grassMat;
		public GameObject roadMark;
		public Light trainLight;

		int modelIndex;
		Vector3 spawnPos;
		int count = 1;
		float vehicleSpeed;
		float interval;

		public void Init(int index, int rType){
			transform.position = new Vector3(index, 0, 0);

			roadType = (RoadType)rType;
			roadModels[(int)roadType].SetActive(true);

			switch (roadType) {
			case RoadType.Grass:
				// Grass material alternates by x parity, and Abs maps negative remainders, so x -3
				// gives remainder -1 and then index 1.
				roadModels[(int)roadType].GetComponent<Renderer>().material = grassMat[Mathf.Abs(((int)transform.position.x)%2)];
				// Grass at x up to -3 requests obstacles with (9, 9), grass from -2 to 4 with (0,
				// 0), and grass farther ahead with (0, 2).
				if (transform.position.x <= -3) {
					Singleton<RoadsManager>.Instance.GenerateGrassWithObstacles(index, 9, 9);
				}
				else if (transform.position.x <= 4) {
					Singleton<RoadsManager>.Instance.GenerateGrassWithObstacles(index, 0, 0);
				}
				else {
					Singleton<RoadsManager>.Instance.GenerateGrassWithObstacles(index, 0, 2);
				}
				break;
			case RoadType.Road:
				// A lane mark shows only when the active lane directly behind (x - 1) is also a
				// road.
				var hasRoadBefore = Singleton<RoadsManager>.Instance.roadPool.UsingList.FindIndex(obj => obj.gameObject.activeSelf && obj.transform.localPosition.x == transform.localPosition.x-1f &&
				                                                                obj.roadType == RoadType.Road) >= 0;
				if (hasRoadBefore) {
					roadMark.SetActive(true);
				}

				CreateVehiclesOnRoad((int)transform.localPosition.x, 
					         UnityEngine.Random.Range(-10, 10));
				break;
			case RoadType.Water:
				CreateFloatingWoodOnWater((int)transform.localPosition.x);
				break;
			case RoadType.Railway:
				CreatATrain((int)transform.localPosition.x, UnityEngine.Random.Range(-10, 10));
				break;
			}
		}

		public void RecycleRoad() {
			roadMark.SetActive(false);

			foreach (var m in roadModels) {
				m.SetActive(false);
			}

			CancelInvoke("SpawnAVehicle");
			CancelInvoke("SpawnFloatingWood");
			CancelInvoke("TrainIsComing");

			Singleton<RoadsManager>.Instance.roadPool.Push(this);
		}

		public void CreateVehiclesOnRoad(int xPos, int dir) {

			vehicleSpeed = UnityEngine.Random.Range(3f,5f);
			spawnPos = new Vector3(xPos, 0, Mathf.Sign(dir)*10);
			// Gives a batch of 1 to 3 vehicles, a model index from 0 to 4, and a spacing of 2 or 3
			// seconds. The integer Range(0,1) is always 0, so the first batch comes at once, and
			// batches then repeat every 7 or 8 seconds.
			count = UnityEngine.Random.Range(1,4);
			modelIndex = UnityEngine.Random.Range(0, 5);
			interval = UnityEngine.Random.Range(2,4);
			InvokeRepeating("SpawnAVehicle", UnityEngine.Random.Range(0,1), UnityEngine.Random.Range(7,9));
		}

		void SpawnAVehicle() {
			StartCoroutine(SpawnAVehicleCoroutine());
		}

		public IEnumerator SpawnAVehicleCoroutine() {
			// Each batch pops count vehicles from the same spawn point, interval seconds apart.
			for (int i = 1; i <= count ; ++i) {
				var vehicle = Singleton<RoadsManager>.Instance.vehiclePool.Pop(true);
				vehicle.Init(modelIndex, spawnPos, vehicleSpeed);
				yield return new WaitForSeconds(interval);
			}
		}

		public void CreateFloatingWoodOnWater(int xPos) {
			vehicleSpeed = UnityEngine.Random.Range(2f, 4f);
			// Lanes with a remainder of 1 spawn wood at z 10, and all others spawn at -10,
			// including negative odd x: x -3 gives remainder -1, so z -10.
			spawnPos = new Vector3(xPos, 0, (xPos%2 == 1 ? 1 : -1)*10);
			InvokeRepeating("SpawnFloatingWood", UnityEngine.Random.Range(0,1), UnityEngine.Random.Range(5f,7f));
		}

		void SpawnFloatingWood() {
			var vehicle = Singleton<RoadsManager>.Instance.vehiclePool.Pop(true);
			vehicle.InitWater(spawnPos, vehicleSpeed);
		}

		private void CreatATrain(int xPos, int dir) {
			vehicleSpeed = 30f;
			spawnPos = new Vector3(xPos, 0, Mathf.Sign(dir)*10);
			count = 1;
			// A train first arrives after 1 to 9 seconds and then repeats every 14 to 19 seconds.
			InvokeRepeating("TrainIsComing", UnityEngine.Random.Range(1,10), UnityEngine.Random.Range(14,20));
		}

		void TrainIsComing () {
			StartCoroutine(TrainComing());
		}

		IEnumerator TrainComing() {
			// The light and sounds start one second before the train spawns, and the light goes
			// off two seconds after.
			trainLight.enabled = true;
			Singleton<AudioManager>.Instance.PlayTrainWarning();
			Singleton<AudioManager>.Instance.PlayTrainComing(); 
			yield return new WaitForSeconds(1);
			var vehicle = Singleton<RoadsManager>.Instance.vehiclePool.Pop(true);
			vehicle.InitTrain(spawnPos, vehicleSpeed);
			yield return new WaitForSeconds(2);
			trainLight.enabled = false;
		}
	}
}
