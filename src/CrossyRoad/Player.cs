/*
 * Moves the player one grid cell per jump along an arc, landing on floating wood when the next
 * lane is water, and ends the game on a vehicle hit, on drowning, or on leaving the lateral
 * bounds. PlayJump is the central coroutine: it picks a target (a wood stand point, or a rounded
 * grid cell if no obstacle blocks it), animates position and squash scale, advances the camera
 * target, then asks RoadsManager to update roads. woodStandPoint is shared state: while it has a
 * parent, Update snaps the player to it every frame, which is how riding wood and being dragged by
 * a vehicle both work. PlayerResurgence resets state, moves the player to a non-water,
 * obstacle-free cell and starts a blinking period.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using BehaviorDesigner.Runtime;

namespace CrossyRoad
{
	public class Player : Singleton<Player> {


		/// <summary>
		/// Each frame adds cJumpSpeed * deltaTime to the jump progress, and a jump ends when
		/// progress reaches 1, so a jump or a blocked jump lasts about a quarter of a second.
		/// </summary>
		public const float cJumpSpeed = 4f;
		public const float cSlipSpeed = 3f;

		public Transform camTarget;
		public Transform woodStandPoint;
		public GameObject[] modelObjs;
		public AudioClip[] deadAudios;
		public Vector3[] modelColCenter;
		public Vector3[] modelColSize;
		public GameObject waterBurst;

		public Vehicle standingWood;
		public int currentAnimal;
		public GameObject shield;
		public GameObject shieldBuffObj;
		public Text distance;

		public MeshRenderer animRender;
		public bool isDead;
		public bool isJumping;

		/// <summary>
		/// Euler rotations that PlayJump picks by direction: +x uses cFaceForwardDir, -x
		/// cFaceBackDir, +z cFaceLeftDir, and -z cFaceRightDir.
		/// </summary>
		public static Vector3 cFaceLeftDir = Vector3.zero;
		public static Vector3 cFaceForwardDir = new Vector3(0,90,0);
		public static Vector3 cFaceRightDir = new Vector3(0,180,0);
		public static Vector3 cFaceBackDir = new Vector3(0,270,0);


		void Start () {
			// The role's model index selects one entry from each parallel array, so modelObjs,
			// deadAudios, modelColCenter and modelColSize all need an entry at that index.
			currentAnimal = GameData.GetRole(GameData.CurrentRole).modelIndex;
			modelObjs[currentAnimal].SetActive(true);

			animRender = modelObjs[currentAnimal].transform.GetChild(0).GetComponent<MeshRenderer>();

			Singleton<AudioManager>.Instance.playerDead = deadAudios[currentAnimal];

			(collider as BoxCollider).size = modelColSize[currentAnimal];
			(collider as BoxCollider).center = modelColCenter[currentAnimal];

			// The shield visual takes the same center and size as the collider.
			shield.transform.localPosition = modelColCenter[currentAnimal];
			shield.transform.localScale = modelColSize[currentAnimal];
		}
		

		void Update () {
			if (!Singleton<GameCtrl>.Instance.gameState.CheckIsInGame()) return;
			
			// Once alive play leaves the z range from -7.5 to 7, for example when wood carries the
			// player to z 7.2, the game is lost. Otherwise the distance label shows x with three
			// digits, so x = 12 shows "012".
			if( !isDead && (transform.position.z > 7f || transform.position.z < -7.5f) )
			{
				Singleton<GameCtrl>.Instance.GameLose();
			}
			else {
				distance.text = this.transform.position.x.ToString("000");
			}

			// woodStandPoint is parented to a wood or to the vehicle that hit the player, and
			// copying its position here makes the player ride along.
			if (woodStandPoint.parent != null) {
				transform.position = woodStandPoint.position;
			}
		}

		public void OnCollisionEnter(Collision col)
		{
			// Only objects on layer 12 named exactly "Car" or "Train" kill, and only while the
			// shield flag is unset. Making the body kinematic and stopping coroutines halts any
			// jump in progress so it cannot overwrite the death pose.
			if (Singleton<GameCtrl>.Instance.boughtShiled == false && col.gameObject.layer == 12) {
				if (col.gameObject.name == "Car" || col.gameObject.name == "Train") {
					rigidbody.isKinematic = true;
					StopAllCoroutines();

					// A z-facing contact flattens the player vertically and lets it ease out
					// slowly. An x-facing or upward contact flattens it along z quickly and pins
					// the stand point to the vehicle at the contact point. Any other normal still
					// calls GameLose, but with no death pose.
					if (col.contacts[0].normal == Vector3.forward || col.contacts[0].normal == Vector3.back) {
						transform.localEulerAngles = UnityEngine.Random.Range(50, 130) * Vector3.up;
						transform.localScale = new Vector3(1,0.001f,1);
						StartCoroutine(PlayDead(0.1f, new Vector3(1.4f,0.001f,1)));
					}
					else if (col.contacts[0].normal == Vector3.right || col.contacts[0].normal == Vector3.left || col.contacts[0].normal == Vector3.up) {
						transform.localEulerAngles = new Vector3(0, 90, UnityEngine.Random.Range(-40f,40f));
						StartCoroutine(PlayDead(10f, new Vector3(1, 1, 0.001f)));
						woodStandPoint.position = col.contacts[0].point;
						woodStandPoint.parent = col.transform;
					}
					Singleton<GameCtrl>.Instance.GameLose();
				}
			}
		}

		public IEnumerator PlayJump( Vector3 dir ){
			isJumping = true;
			float elapsedTime = 0f;
			var startPos = transform.position;
			var targetPos = startPos + dir;
			bool isStandOnWood = false;
			var dieOnWater = false;

			// Off the first stand point going -z, or off the last going +z (within 0.2), the
			// target is one unit past the end of the wood and the player drowns on landing. Any
			// other jump lands on the nearest stand point.
			if (Singleton<RoadsManager>.Instance.GetNextRoadType(dir) == Road.RoadType.Water) {
				standingWood = FindANearWood(dir);
				if (standingWood != null) {
					if (dir.z < 0 && Vector3.Distance(standingWood.transform.position + standingWood.woodStandPoints[0], this.transform.position) < 0.2f) {
						woodStandPoint.position = standingWood.transform.position + standingWood.woodStandPoints[0] + Vector3.back;
						dieOnWater = true;
					}
					else if (dir.z > 0 && Vector3.Distance(standingWood.transform.position + standingWood.woodStandPoints[standingWood.woodStandPoints.Count-1], this.transform.position) < 0.2f) {
						woodStandPoint.position = standingWood.transform.position + standingWood.woodStandPoints[standingWood.woodStandPoints.Count-1] + Vector3.forward;
						dieOnWater = true;
					}
					else {
						woodStandPoint.position = GetNearestPosOnFloatingWood(standingWood, dir);
					}
					isStandOnWood = true;

					// With the stand point parented to the wood, the target moves with the wood
					// during flight, and the loop re-reads it each frame.
					woodStandPoint.parent = standingWood.transform;

					targetPos = woodStandPoint.position;
				}
				else {
					// With no wood in reach the player still flies to the plain target over water,
					// and the landing handling below drowns it.
					dieOnWater = true;
					woodStandPoint.parent = null;
				}
			}
			else {
				if (FindObstacle(targetPos) == true) {
					// A blocked cell plays only the squash animation in place, and this coroutine
					// ends without moving.
					StartCoroutine(PlayCannotJump());
					yield break;
				}

				if (woodStandPoint.parent != null) woodStandPoint.parent = null;

				// Landing on solid ground resets the height to 0.5 and rounds z to the grid, so z
				// 2.6 picked up while riding wood becomes 3.
				targetPos = new Vector3(targetPos.x, 0.5f, Mathf.RoundToInt(targetPos.z));
			}
			var parabolaTop = (startPos + targetPos)/2f+0.8f*Vector3.up;
			var camStartPos = camTarget.position;
			var camEndPos = camTarget.position + dir;
			var newScale = new Vector3(1f,1.5f,0.7f);

			if (dir.x > 0) {
				transform.localEulerAngles = Player.cFaceForwardDir;
			}
			else if (dir.x < 0) {
				transform.localEulerAngles = Player.cFaceBackDir;
			}
			else if (dir.z > 0) {
				transform.localEulerAngles = Player.cFaceLeftDir;
			}
			else {
				transform.localEulerAngles = Player.cFaceRightDir;
			}

			Singleton<AudioManager>.Instance.PlayJump();

			elapsedTime = 0f;
			// The camera target advances only on +x jumps, and only while it is at most 4 units
			// ahead of the player.
			bool isMoveCam = dir.x > 0 && camTarget.position.x-transform.position.x <= 4;
			while ( elapsedTime < 1 ){
				elapsedTime += cJumpSpeed*Time.deltaTime;
				if (isStandOnWood == true) {
					targetPos = woodStandPoint.position;
				}

				if (isMoveCam) {
					camTarget.position = Vector3.Lerp(camStartPos, camEndPos, elapsedTime);
				}

				// The first 0.3 of progress rises to the apex with factor 3.3t, reaching about
				// 0.99. After that, 1.43t - 0.3 reaches 1 near t = 0.91, and Lerp clamps the rest.
				if (elapsedTime < 0.3f) {
					transform.position = Vector3.Lerp( startPos, parabolaTop, 3.3f*elapsedTime);
					transform.localScale = Vector3.Lerp( Vector3.one, newScale, 3.3f*elapsedTime);
				} 
				else {
					transform.position = Vector3.Lerp(parabolaTop, targetPos, 1.43f*elapsedTime - 0.3f);
					transform.localScale = Vector3.Lerp( newScale, Vector3.one, 1.43f*elapsedTime - 0.3f);
				}				
				yield return 0;
			}
			if (dieOnWater == true) {
				modelObjs[currentAnimal].SetActive(false);
				Instantiate(waterBurst, transform.position, Quaternion.Euler(-90, 0, 0));
				Singleton<AudioManager>.Instance.PlayFallToWater(); 
				Singleton<GameCtrl>.Instance.GameLose();
				RemoveShield();
			}
			// Roads update only while still in game, so a drowning jump does not trigger them.
			if (Singleton<GameCtrl>.Instance.gameState.CheckIsInGame())
				Singleton<RoadsManager>.Instance.UpdateRoads();
			isJumping = false;
		}

		public IEnumerator PlayCannotJump(){

			isJumping = true;
			float elapsedTime = 0f;

			var newScale = new Vector3(1f, 1.5f, 0.7f);


			while ( elapsedTime < 1 ) {
				elapsedTime += cJumpSpeed*Time.deltaTime;

				if (elapsedTime < 0.3f) {
					transform.localScale = Vector3.Lerp( Vector3.one, newScale, 3.3f*elapsedTime);
				} 
				else {
					transform.localScale = Vector3.Lerp( newScale, Vector3.one, 1.43f*elapsedTime - 0.3f);
				}				
				yield return 0;
			}
			isJumping = false;
		}

		/// <summary>
		/// Setting isDead stops Update's bounds check. Each frame lerps from the current scale, so
		/// the squash eases toward tgtScale, and speed sets how fast that happens.
		/// </summary>
		public IEnumerator PlayDead (float speed, Vector3 tgtScale) {
			isDead = true;
			float elapsedTime = 0f;

			Singleton<AudioManager>.Instance.PlayDead();

			while ( elapsedTime < 1 ) {
				elapsedTime += speed * Time.deltaTime;

				transform.localScale = Vector3.Lerp(transform.localScale, tgtScale, elapsedTime);

				yield return 0;
			}
		}

		private bool FindObstacle(Vector3 pos) {
			var list = Singleton<RoadsManager>.Instance.obstaclePool.UsingList;
			// A squared distance under 0.5 counts an obstacle within about 0.71 units as occupying
			// the cell.
			var index = list.FindIndex(obj => Vector3.SqrMagnitude(obj.transform.position - pos) < 0.5f);
			return index >= 0;
		}

		private Vehicle FindANearWood( Vector3 dir ){
			// A purely sideways (z) move while already on wood keeps the same wood.
			if (dir.x == 0 && standingWood != null) {
				return standingWood;
			}

			var list = Singleton<RoadsManager>.Instance.vehiclePool.UsingList;

			// Otherwise returns the first "Wood" in the target lane whose half length plus one
			// covers the target z. For example, wood at z 0 with scale z 3 accepts targets within
			// 2.5.
			var wood = list.Find(obj => {
				if (obj.name == "Wood" && Mathf.Approximately((transform.position + dir).x, obj.transform.position.x)
					&& Mathf.Abs(obj.transform.position.z - transform.position.z - dir.z) <= obj.transform.localScale.z / 2 + 1) {
					return true;
				}
				return false;
			});

			return wood;
		}

		public void PlayerGetShield(){
			// OnCollisionEnter checks this GameCtrl flag, so setting it is what makes vehicle hits
			// harmless.
			Singleton<GameCtrl>.Instance.boughtShiled = true;
			shield.SetActive(true);
		}

		public void RemoveShield(){
			shield.SetActive(false);
			shieldBuffObj.SetActive(false);
			Singleton<GameCtrl>.Instance.boughtShiled = false;
		}

		/// <summary>
		/// Blinks the model three times over 1.8 seconds with the rigidbody kinematic, then
		/// restores physics.
		/// </summary>
		public IEnumerator AnimalFlashing() {
			rigidbody.isKinematic = true;
			animRender.enabled = false;
			yield return new WaitForSeconds(0.3f);
			animRender.enabled = true;
			yield return new WaitForSeconds(0.3f);
			animRender.enabled = false;
			yield return new WaitForSeconds(0.3f);
			animRender.enabled = true;
			yield return new WaitForSeconds(0.3f);
			animRender.enabled = false;
			yield return new WaitForSeconds(0.3f);
			animRender.enabled = true;
			yield return new WaitForSeconds(0.3f);
			rigidbody.isKinematic = false;
		}

		public void PlayerResurgence() {
			// Stops any jump or death coroutine, and clearing the parent detaches the player from
			// the wood or vehicle it was riding.
			StopAllCoroutines();
			isDead = false;
			isJumping = false;
			woodStandPoint.parent = null;
			modelObjs[currentAnimal].SetActive(true);
			transform.localScale = Vector3.one;
			transform.localEulerAngles = Player.cFaceForwardDir;

			PlayerFindARoadToStand();
			rigidbody.isKinematic = false;
			StartCoroutine(AnimalFlashing());
		}

		public void PlayerFindARoadToStand() {
			// Truncates x toward zero and resets z to 0. The player steps +x at least once until
			// RoadsManager reports a non-water road, then steps +z until no obstacle occupies the
			// cell.
			transform.position = new Vector3((int)transform.position.x, 0.5f, 0f); 

			do{
				PlayerMoveForward(Vector3.right);
			}
			while(Singleton<RoadsManager>.Instance.GetCurrentRoadType() == Road.RoadType.Water);

			while(FindObstacle(transform.position)) {
				PlayerMoveForward(Vector3.forward);
			}
		}

		public void PlayerMoveForward(Vector3 dir) {
			transform.position += dir;
		}


		/// <summary>
		/// Picks the stand point whose world z is closest to the target z. For wood at z 1 with
		/// points -1, 0 and 1, a player at z 0.3 jumping straight ahead gets world z 0 (distances
		/// 0.3, 0.7, 1.7). A tie keeps the earlier point, and an empty list returns the zero
		/// vector.
		/// </summary>
		private Vector3 GetNearestPosOnFloatingWood(Vehicle wood, Vector3 dir) {
			var pos = Vector3.zero;
			var minDistance = 10000f;
			foreach (var p in wood.woodStandPoints) {
				if (Mathf.Abs(transform.position.z+dir.z-p.z-wood.transform.position.z) < minDistance) {
					pos = wood.transform.position + p;
					minDistance = Mathf.Abs(transform.position.z+dir.z-p.z-wood.transform.position.z);
				}
			}
			return pos;
		}
	}
}
