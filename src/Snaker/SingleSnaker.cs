/*
 * Base behaviour for a snake: the head moves forward every physics step while a chain of pooled
 * Item segments trails it, each segment linked to the one ahead through targetItem. Body length
 * changes through InitSnaker, AddSnaker and ReduceSnaker, which draw from and return to the item
 * spawner's pool. raceTime drives a speed boost that Update eases back to minimum speed, and
 * StartReduceFood spends food while boosting. Score and competition limits end the game from
 * AddFood and AddBallCount.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Snaker {
	public class SingleSnaker : GameObjectCacher {

		public SpriteRenderer headSR;
		public SpriteRenderer faceSR;
		public TextMesh nickNameTM;
		public List<Item> bodyList;
        public string snakerName;
        public int initBodyLength;
		public float moveSpeed;
		public SnakerData snakerData;
		public int score;
		public int ballCount;
		public Vector3 latestPosition;
		/// <summary>
		/// Seconds since latestPosition was last recorded.
		/// </summary>
		float fixedTimer = 0f;
        public bool isAlive;
        /// <summary>
        /// Seconds of boost left; -1 means no boost.
        /// </summary>
        public float raceTime = -1f;
        private float scaleX = 1f;

        /// <summary>
        /// Radius grows with the scale set in FixedUpdate, e.g. scale 2 gives 1.6.
        /// </summary>
        public float radius
        {
            get
            {
                return scaleX * 0.8f;
            }
        }

        public virtual void Init()
		{
			gameObject.layer = transform.parent.gameObject.layer;
			moveSpeed = GameData.minSpeed;
            raceTime = -1f;
            isAlive = true;
		}

        public virtual void Update()
        {
			if (Singleton<GameController>.Instance.gameState.CurState == PublicDefinitions.GameStateClass.GameState.STATELESS) {
				return;
			}

            // Above one second of boost the speed is maximal; during the last second it slides
            // linearly to minimum, e.g. raceTime 0.25 gives a speed a quarter of the way from min
            // to max.
            if (raceTime > 1)
            {
                moveSpeed = GameData.maxSpeed;
            }
            else if (raceTime > 0)
            {
				moveSpeed = Mathf.Lerp(GameData.maxSpeed, GameData.minSpeed, Mathf.InverseLerp(1, 0, raceTime));
            } else
            {
                moveSpeed = GameData.minSpeed;
            }

            // Keeps counting below zero, which only keeps the minimum-speed branch selected.
            raceTime -= Time.deltaTime;
        }

        public virtual void FixedUpdate()
        {
			if (Singleton<GameController>.Instance.gameState.CurState == PublicDefinitions.GameStateClass.GameState.STATELESS) {
				return;
			}
			fixedTimer += Time.fixedDeltaTime;
			// Distance covered is timer times speed, so latestPosition is refreshed about once per
			// unit travelled, e.g. speed 5 with 0.02 s steps refreshes about every 10 steps.
			if (fixedTimer * moveSpeed >= 1) {
				latestPosition = transform.position;
				fixedTimer = 0;
			}
			transform.Translate(transform.up * moveSpeed * Time.fixedDeltaTime, Space.World);

			// Rescaled every 30 frames: scale runs from 1 at 10 segments to 3 at 150, e.g. 80
			// segments gives 2.
			if (Time.frameCount % 30 == 0) {
				transform.localScale = Vector3.Lerp(Vector3.one, new Vector3(3, 3, 1), Mathf.InverseLerp(10, 150, bodyList.Count));
                scaleX = transform.localScale.x;
			}
        }

        public IEnumerator StartReduceFood(float startTime)
        {
            // Returns at once unless the boost already has at least startTime left.
            if (raceTime < startTime)
            {
                yield break;
            }
            while (raceTime > 0)
            {
				// Spends one food per 0.2 s while score is at least 51; below that the boost is
				// cut to 0.2 s so it ends shortly.
				if (score - 1 >= 50) {
					ReduceFood(1);
				} else if (raceTime > 0.2f) {
					raceTime = 0.2f;
				}
				yield return new WaitForSeconds(0.2f);
			}
		}

		public virtual void InitSnaker(int bodyLength)
		{
            // Clamped into 0..maxBodyCount; zero builds no segments.
            bodyLength = Mathf.Clamp(bodyLength, 0, GameData.maxBodyCount);

			bodyList = new List<Item> ();
			ballCount = 0;
			// Head and face draw at 150 and 151; the first segment takes 149 and each later one
			// one less, so segments further back draw underneath.
			headSR.sortingOrder = 150;
            faceSR.sortingOrder = 151;
			for (int i = 1; i <= bodyLength; i++)
			{
				Item item = CreateBody (i);
				if (i == 1) {
					item.spriteRenderer.sortingOrder = 149;
				} else {
					// CreateBody has already appended the item, so index i - 2 is the segment in
					// front of it.
					item.targetItem = bodyList [i - 2];
					item.spriteRenderer.sortingOrder = bodyList [i - 2].spriteRenderer.sortingOrder - 1;
				}
			}
		}

		public virtual void AddSnaker(int addLength)
		{
			// Caps growth at maxBodyCount, e.g. 98 segments plus 5 adds only 2; at or above the
			// cap nothing is added.
			if (bodyList.Count + addLength > GameData.maxBodyCount) {
				addLength = GameData.maxBodyCount - bodyList.Count;
			}
			int bodyCount = bodyList.Count;
			for (int i = 1; i <= addLength; i++)
			{
				Item item = CreateBody (bodyCount + i);
				// Only the very first segment gets no target and the 149 order.
				if (bodyCount + i > 1) {
					item.targetItem = bodyList [bodyCount + i - 2];
					item.spriteRenderer.sortingOrder = bodyList [bodyCount + i - 2].spriteRenderer.sortingOrder - 1;
				} else {
					item.targetItem = null;
					item.spriteRenderer.sortingOrder = 149;
				}
			}
		}

		public virtual void ReduceSnaker(int reduceLength)
		{
            if (reduceLength > bodyList.Count)
            {
                reduceLength = bodyList.Count;
            }
			// Removes from the tail, returning each item to the pool under the spawner's item
			// parent; the request is capped at the current length.
			for (int i = 0; i < reduceLength; i++)
			{
				Singleton<GameController>.Instance.itemSpawner.itemPool.Push(bodyList[bodyList.Count-1]);
				bodyList[bodyList.Count-1].transform.parent = Singleton<GameController>.Instance.itemSpawner.itemParent;
                bodyList.RemoveAt(bodyList.Count-1);
			}
		}

		public virtual void AddFood(int food)
		{
			Singleton<GameController>.Instance.UpdateHighBoard(this);
			// In score mode, reaching scoreLimit during play destroys the player snake and ends
			// the game, whichever snake crossed the limit.
			if (GameController.gameMode == GameController.GameMode.SCORE && Singleton<GameController>.Instance.gameState.CheckIsInGame () && score >= GameData.scoreLimit) {
				PlayerSnaker.Instance.DestroySnaker ();
				Singleton<GameController>.Instance.GameOver (false);
			}
		}

        public virtual IEnumerator EatCandy()
        {
			if (Singleton<GameController>.Instance.gameState.CheckIsInGame ()) {
				AddFood (10);
				// Hides the tail segment for half a second while the candy effect plays on it;
				// needs at least one segment.
				Item item = bodyList [bodyList.Count - 1];
				item.spriteRenderer.enabled = false;
				Singleton<EffectManager>.Instance.PlayEffect ("EatCandy", item.transform, Vector3.zero, true);
				yield return new WaitForSeconds (0.5f);
				item.spriteRenderer.enabled = true;
			}
        }

        public virtual void EatRedPacket()
        {
            
        }

        public virtual void AddBallCount()
        {
			ballCount++;
			// Balls fill segments from the neck backwards, so the body must be at least ballCount
			// long.
			bodyList [ballCount - 1].CreateBallEffect ();
			// Competition mode's counterpart of the score limit in AddFood.
			if (GameController.gameMode == GameController.GameMode.COMPETITION && Singleton<GameController>.Instance.gameState.CheckIsInGame () && ballCount >= GameData.ballCountLimit) {
				PlayerSnaker.Instance.DestroySnaker ();
				Singleton<GameController> .Instance.GameOver (false);
			}
        }

		public virtual void ReduceFood(int food)
		{
			Singleton<GameController>.Instance.UpdateHighBoard(this);
		}

		public virtual void DestroySnaker()
		{
			// Segments are parented to the same object, so deactivating it hides the head and the
			// whole body together.
			transform.parent.gameObject.SetActive (false);
            isAlive = false;
		}

        Item CreateBody(int bodyNumber)
		{
			Item item = Singleton<GameController> .Instance.itemSpawner.itemPool.Pop(true);
			item.Init(Item.ItemState.BODY_ALIVE);
			item.targetSnaker = this;
			item.transform.parent = transform.parent;
			item.gameObject.layer = transform.gameObject.layer;
			// The new segment goes one unit behind the tail, along the last two segments'
			// direction, or the head-to-segment direction when there is one segment, or straight
			// behind the head when there is none.
			if (bodyList.Count > 1) {
				item.transform.position = bodyList [bodyList.Count - 1].transform.position + (bodyList [bodyList.Count - 1].transform.position - bodyList [bodyList.Count - 2].transform.position).normalized * 1f;
			} else if (bodyList.Count > 0) {
				item.transform.position = bodyList [bodyList.Count - 1].transform.position + (bodyList [bodyList.Count - 1].transform.position - transform.position).normalized * 1f;
			} else {
				item.transform.position = transform.position - transform.up * 1f;
			}
			item.transform.localEulerAngles = Vector3.zero;
			item.transform.localScale = Vector3.one;
			bodyList.Add (item);
            // With a neck sprite, index 0 gets it and odd indices take body1, even ones body2;
            // without it, even indices take body1, so the pattern begins with body1 on the first
            // non-neck segment.
            if (snakerData.neckSprite != null)
            {
                if (bodyList.IndexOf(item) == 0)
                {
                    item.spriteRenderer.sprite = snakerData.neckSprite;
					item.spriteRenderer.color = Color.white;
                }
                else if (bodyList.IndexOf(item) % 2 != 0)
                {
                    item.spriteRenderer.sprite = snakerData.body1;
					if (snakerData.addColor) {
						item.spriteRenderer.color = snakerData.bodyColor1;
					} else {
						item.spriteRenderer.color = Color.white;
					}
                }
                else
                {
                    item.spriteRenderer.sprite = snakerData.body2;
					if (snakerData.addColor) {
						item.spriteRenderer.color = snakerData.bodyColor2;
					} else {
						item.spriteRenderer.color = Color.white;
					}
                }
            } else
            {
                if (bodyList.IndexOf(item) % 2 == 0)
                {
                    item.spriteRenderer.sprite = snakerData.body1;
					if (snakerData.addColor) {
						item.spriteRenderer.color = snakerData.bodyColor1;
					} else {
						item.spriteRenderer.color = Color.white;
					}
                }
                else
                {
                    item.spriteRenderer.sprite = snakerData.body2;
					if (snakerData.addColor) {
						item.spriteRenderer.color = snakerData.bodyColor2;
					} else {
						item.spriteRenderer.color = Color.white;
					}
                }
            }
			return item;
		}
	}
}
