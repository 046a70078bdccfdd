/*
 * Drives a computer-controlled snake: Init draws a name, skin and starting length from GameData,
 * and each Update kills the snake if it leaves the living boundary, otherwise runs the AI before
 * the base update. The AI targets food (first any match within 20 units, else the nearest one) and
 * snaps its heading toward each new target. When a threat lies within 5 units or the point 5 units
 * ahead is out of bounds, it hands steering to an avoidance coroutine. The isAvoiding flag, shared
 * by RunEnemyAI and both coroutines, blocks retargeting while set. Score and body length stay tied
 * through (score - headScore) / perBodyScore.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Snaker
{
	public class EnemySnaker : SingleSnaker
	{
		public enum SafetyState
		{
			Safe,
			Warning,
			Danger
		}

		/// <summary>
		/// Set to Danger whenever FindOhterSnakeAhead reports a threat, and back to Safe when an
		/// avoidance coroutine finishes.
		/// </summary>
		public SafetyState safety;
		public Transform target;
		public Transform lastTarget;
		/// <summary>
		/// Lets a new avoidance start at most once every 0.5 seconds.
		/// </summary>
		private float lastAvoidTime;

		private bool isAvoiding;
		private float lastfindTime;

		public override void Init()
		{
			base.Init();

			snakerName = GameData.RandomNickname();
			GameData.usedNameList.Add(snakerName);
			nickNameTM.text = snakerName;
			snakerData = GameData.RandomSnaker();
			if (snakerData.headSprite == null)
			{
				this.headSR.sprite = snakerData.body2;
				if (snakerData.addColor)
				{
					headSR.color = snakerData.bodyColor2;
				}
				if (snakerData.faceSprite != null)
				{
					faceSR.sprite = snakerData.faceSprite;
					faceSR.enabled = true;
				}
				else
				{
					faceSR.enabled = false;
				}
			}
			else
			{
				headSR.sprite = snakerData.headSprite;
				headSR.color = Color.white;
				faceSR.enabled = false;
			}

			// The integer Range excludes its maximum, so type is 4 to 29. For example, type 25
			// gives a 20 to 29 start only if at most one enemy already started at 20 or more;
			// otherwise it falls through to the 10 to 19 test.
			int type = UnityEngine.Random.Range(4, 30);
			if (type > 20 && GetEnemyBodyLengthGreaterCount(20) <= 1)
			{
				initBodyLength = UnityEngine.Random.Range(20, 30);
			}
			else if (type > 10 && GetEnemyBodyLengthGreaterCount(10) <= 3)
			{
				initBodyLength = UnityEngine.Random.Range(10, 20);
			}
			else
			{
				initBodyLength = UnityEngine.Random.Range(4, 10);
			}

			// 分数跟随蛇的长度变化
			score = initBodyLength * GameData.perBodyScore + GameData.headScore;
			// 用分数排序
			GameController.Instance.UpdateHighBoard(this);

			InitSnaker(initBodyLength + 1);
		}

		public override void Update()
		{
			// 边界检查
			if (!Singleton<GameController>.Instance.cAlivingBoundary.Contains(this.transform.position, radius))
			{
				// 掉落撞死的蛇身
				Singleton<GameController>.Instance.itemSpawner.SpawnBodyAround(this, bodyList.ToArray(), 1f);
				DestroySnaker();
				Singleton<GameController>.Instance.enemySpawner.AddDeadEnemy(this);
				return;
			}

			RunEnemyAI();
			base.Update();
		}

		public override void AddFood(int food)
		{
			score += food;
			// Example with headScore 10 and perBodyScore 5: a score of 42 gives a floor of 6, so a
			// snake with 5 segments grows by 1.
			int addLength = Mathf.FloorToInt((score - GameData.headScore) / GameData.perBodyScore) - bodyList.Count;
			if (addLength > 0)
			{
				AddSnaker(addLength);
			}
			base.AddFood(food);
		}

		public override void ReduceFood(int food)
		{
			// Clamps the loss so the score never drops below zero.
			if ((score - food) < 0)
			{
				food = score;
			}

			score -= food;
			var currentLength = bodyList.Count;
			// If the score falls below headScore, newLength is negative and reduceLength exceeds
			// the current body count.
			var newLength = Mathf.FloorToInt((score - GameData.headScore) / GameData.perBodyScore);
			int reduceLength = currentLength - newLength;
			if (reduceLength > 0)
			{
				ReduceSnaker(reduceLength);
			}
			base.ReduceFood(food);
		}

		public override void EatRedPacket()
		{
			base.EatRedPacket();
		}

		// 销毁重置蛇
		public override void DestroySnaker()
		{
			// The body list is emptied before Reset so the score board and the base teardown see a
			// snake with no segments.
			bodyList.Clear();
			Reset();
			base.DestroySnaker();
		}

		// 重置数据
		private void Reset()
		{
			score = 0;
			initBodyLength = 4;
			lastTarget = null;
			target = null;
			isAvoiding = false;
			// Returns the snake to its parent's origin with zero rotation, so the next Init starts
			// from a known pose.
			transform.localPosition = Vector3.zero;
			transform.localEulerAngles = Vector3.zero;
			GameData.usedNameList.Remove(snakerName);
			// 用分数排序
			Singleton<GameController>.Instance.UpdateHighBoard(this);
			// Runs after the board update, which ranks the snake with its zeroed score before it
			// leaves the list.
			Singleton<GameController>.Instance.snakerScoreList.Remove(this);
		}

		private void OnDestroy()
		{
			GameData.usedNameList.Remove(snakerName);
		}

		/// <summary>
		/// Counts by starting length, not current length, and counts this snake too if it is
		/// already in the list.
		/// </summary>
		private int GetEnemyBodyLengthGreaterCount(int greaterthan)
		{
			int count = 0;
			foreach (var enemy in Singleton<GameController>.Instance.enemySpawner.enemySnakerList)
			{
				if (enemy.initBodyLength >= greaterthan)
				{
					count++;
				}
			}
			return count;
		}

		// 检查自己身上是否有火焰
		public void CheckFire()
		{
			// 出了安全区
			if(Singleton<GameController>.Instance.survivalController.HasSnakerFired(this.transform.position))
			{
				Singleton<GameController>.Instance.itemSpawner.SpawnBodyAround(this, bodyList.ToArray(), 1f);
				DestroySnaker();
				Singleton<GameController>.Instance.enemySpawner.AddDeadEnemy(this);
				return;
			}
			
			// 检查身体有没有火
			for (int i = 0; i < bodyList.Count; i++)
			{
				if(Singleton<GameController>.Instance.survivalController.HasSnakerFired(bodyList[i].transform.position))
				{
					// 着火了 减少分数
					ReduceFood(GameData.perBodyScore * (bodyList.Count - i));
					break;
				}
			}
		}

		/// <summary>
		/// FindOhterSnakeAhead is called first every frame, so safety is refreshed even while a
		/// coroutine is avoiding.
		/// </summary>
		public void RunEnemyAI()
		{
			// 判断是否有可避免的碰撞 [会风骚的甩一甩]
			if (FindOhterSnakeAhead() && !isAvoiding && Time.time - lastAvoidTime > 0.5f)
			{
				lastAvoidTime = Time.time;
				StartCoroutine(AvoidEnemyTurningAround());
			}
			
			if (!isAvoiding)
			{
				// 没有目标 重新寻找目标
				if (target == null || !target.gameObject.activeSelf)
				{
					FindFood(20);
					// FindFood takes the first match in pool order, not the closest, so the full
					// nearest scan runs only when nothing lies within 20 units.
					if (target == null || !target.gameObject.activeSelf)
					{
						FindNearestFood();
					}
				}
			}

			// 如果开始寻找到目标 转向目标
			if (!isAvoiding && target != null && lastTarget != target)
			{
				// The heading is set once per new target, so a moving target is not tracked
				// afterwards.
				lastTarget = target;
				LookAtTowards();
			}
		}

		/// <summary> 寻找最近的食物 花费时间较大 </summary>
		private void FindNearestFood()
		{
			var distance = float.PositiveInfinity;
			var list = Singleton<GameController>.Instance.itemSpawner.itemPool.UsingList.FindAll(obj => obj.gameObject.activeSelf && obj.CanBeEaten());
			foreach (var food in list)
			{
				// Compares squared distances to skip square roots; the ordering is the same.
				var newDist = (food.transform.position - this.transform.position).sqrMagnitude;
				if (newDist < distance)
				{
					distance = newDist;
					target = food.transform;
				}
			}
		}

		/// <summary> 寻找范围内的食物 </summary>
		/// <param name="distance">搜索半径</param>
		private void FindFood(float distance)
		{
			// A radius of 20 is compared against 400 in squared units.
			var food = Singleton<GameController>.Instance.itemSpawner.itemPool.UsingList.Find(
				obj => obj.gameObject.activeSelf && obj.CanBeEaten() && (obj.transform.position - this.transform.position).sqrMagnitude < distance * distance);
			if (food != null)
			{
				// Gives a 5% chance of a one-second speed burst toward a dropped body piece.
				if (!GameController.enableOptimization && food.itemState == Item.ItemState.BODY_DIE && UnityEngine.Random.value < 0.05f)
				{
					RacingEatFoodRandomly();
				}
				target = food.transform;
			}
		}

		/// <summary> 强制寻找 </summary>
		public void ForceFindFood(Transform tgt)
		{
			target = tgt;
		}

		/// <summary> 随机加速吃食物 </summary>
		private void RacingEatFoodRandomly()
		{
			raceTime = 1;
		}

		/// <summary> 转向目标 </summary>
		private void LookAtTowards()
		{
			// Angle is unsigned (0 to 180). The dot product with the right vector picks the side:
			// a target on the right gets a negative z rotation, turning clockwise.
			var angle = Vector2.Angle(target.position - transform.position, transform.up);
			if (Vector2.Dot(target.position - transform.position, transform.right) > 0)
			{
				transform.Rotate(-Vector3.forward * angle);
			}
			else
			{
				transform.Rotate(Vector3.forward * angle);
			}
		}

		/// <summary> 甩一甩 不碰撞 </summary>
		public IEnumerator AvoidEnemyTurningAround()
		{
			isAvoiding = true;
			lastfindTime = Time.time;
			var sign = (int)Mathf.Sign(UnityEngine.Random.Range(-1, 1));
			var offset = UnityEngine.Random.Range(100, 400);
			var timer = 0f;
			while (isAvoiding)
			{
				// When nothing is ahead in the first 0.5 seconds, avoidance ends. A detected
				// threat always sets Danger and escalates to the sharper turn.
				if (!FindOhterSnakeAhead() && Time.time - lastfindTime < 0.5f)
				{
					isAvoiding = false;
				}
				else if(safety == SafetyState.Danger)
				{
					StartCoroutine(AvoidEnemyDanger());
					yield break;
				}
				else
				{
					yield return 0;
				}
			}
			safety = SafetyState.Safe;
			FindFood(20f);
		}


		public IEnumerator AvoidEnemyDanger()
		{
			isAvoiding = true;
			lastfindTime = Time.time;
			// Spins by a random 100 to 399 degrees about z.
			transform.localEulerAngles += UnityEngine.Random.Range(100, 400) * Vector3.forward;
			while (isAvoiding)
			{
				// Ends avoidance only once 0.5 seconds have passed. The continue re-tests the loop
				// condition so the coroutine exits without yielding another frame.
				if (!FindOhterSnakeAhead() || safety == SafetyState.Danger)
				{
					if (Time.time - lastfindTime >= 0.5f)
					{
						isAvoiding = false;
						continue;
					}
				}
				yield return 0;
			}
			safety = SafetyState.Safe;
			FindFood(20f);
		}

		/// <summary>
		/// 避免碰撞
		/// </summary>
		/// <returns>是否发生碰撞</returns>
		private bool FindOhterSnakeAhead()
		{
			// Probes the point 5 units along the facing direction.
			if(!GameController.Instance.cAlivingBoundary.Contains((Vector2)transform.position + (Vector2)transform.up * 5, radius))
			{
				safety = SafetyState.Danger;
				return true;
			}

			// Both checks use 25, which is 5 squared, so any other living snake or the player
			// within 5 units counts as danger.
			if ((PlayerSnaker.Instance.transform.position - transform.position).sqrMagnitude < 25 ||
				Singleton<GameController>.Instance.enemySpawner.enemySnakerList.Find(obj => obj != this && obj.isAlive && (obj.transform.position - transform.position).sqrMagnitude <= 25))
			{
				safety = SafetyState.Danger;
				return true;
			}
			return false;
		}
	}

}
