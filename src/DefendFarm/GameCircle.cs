/*
 * Models a rotating ring with its own spin buttons. A spin collects the animals lying on the
 * ring's radius and moves each one to the next slot in GameCtrl's position list. It then counts
 * the move and starts GameCtrl's end-of-game check. Slot numbering depends on circleType and on
 * whether this ring is circle1 or circle2.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DefendFarm {
	public class GameCircle : GameObjectCacher {

		public const float cSpinTime = 0.3f;
		public const float cPressButtonInterval = 0.5f;

		GameCtrl mGameCtrl;
		public float circleRadius = 120f;
		public SpinButton[] spinBtn;
		public Animal[] spinObjs;
		float lastPressButtonTime = 0;

		public GameCtrl gameCtrl { get { if (mGameCtrl == null) { mGameCtrl = Singleton<GameCtrl>.Instance; } return mGameCtrl; } }

		public void InitCircle(Transform parent, Vector3 pos, string circleBtn) {
			transform.SetParent(parent);
			rectTransform.localScale = Vector3.one;
			rectTransform.localPosition = pos;
			rectTransform.localRotation = Quaternion.identity;
			// "2" shows buttons 0 and 1, "CW" shows button 2 and "CCW" shows button 3. Any other
			// value leaves all four as they are.
			if (circleBtn == "2") {
				spinBtn[0].gameObject.SetActive(true);
				spinBtn[1].gameObject.SetActive(true);
			} else if (circleBtn == "CW") {
				spinBtn[2].gameObject.SetActive(true);
			} else if (circleBtn == "CCW") {
				spinBtn[3].gameObject.SetActive(true);
			}
		}

		public void RefreshSpinObjects() {
			spinObjs = gameCtrl.animalList.FindAll(obj => {
				// Keeps animals whose squared distance is within 4 of the squared radius. For a
				// radius of 120 that is 14396 to 14404, or about 119.98 to 120.02 units.
				return (Mathf.Abs((obj.rectTransform.localPosition - rectTransform.localPosition).sqrMagnitude - circleRadius * circleRadius) < 4);
			}).ToArray();
		}

		public void SpinObjects(int dir) {
			if (gameCtrl.gameState.CurState != PublicDefinitions.GameStateClass.GameState.Operating) {
				return;
			}
			// Drops presses that come within 0.5 s of the last accepted one, which is longer than
			// the 0.3 s tween.
			if (Time.time - lastPressButtonTime < cPressButtonInterval) {
				return;
			}
			AudioManager.Instance.PlaySpinAudio();
			lastPressButtonTime = Time.time;
			// Membership is rebuilt from current positions on every accepted press.
			RefreshSpinObjects();
			for (int i = 0; i < spinObjs.Length; i++) {
				Vector3 spinTo = GetSpinToPos(dir, spinObjs[i]);
				if (dir > 0) {
					TweenPos.Tween(spinObjs[i].gameObject, cSpinTime, spinTo);
				} else {
					TweenPos.Tween(spinObjs[i].gameObject, cSpinTime, spinTo);
				}
			}
			gameCtrl.moveStep ++;
			gameCtrl.currentStep.text = gameCtrl.moveStep.ToString();
			StartCoroutine(gameCtrl.CheckGameEnded());
		}

		Vector3 GetSpinToPos(int dir, Animal animal) {
			// Finds the slot whose stored position is within 1 unit of the animal.
			int index = gameCtrl.animalPos.FindIndex(obj => {
				return (obj - animal.rectTransform.localPosition).sqrMagnitude < 1;
			});
			int nextIndex = index;
			switch (gameCtrl.circleType) {
			case 0:
				if (this == gameCtrl.circle1) {
					nextIndex = ELTENIXUtilities.GetNextIndexInTurn(index, dir, 6);
				} else if (this == gameCtrl.circle2) {
					// circle2 numbers its slots from offset 4 and passes -dir.
					nextIndex = 4 + ELTENIXUtilities.GetNextIndexInTurn(index - 4, -dir, 6);
				}
				break;
			case 1:
				if (this == gameCtrl.circle1) {
					nextIndex = ELTENIXUtilities.GetNextIndexInTurn(index, dir, 6);
				} else if (this == gameCtrl.circle2) {
					// Here circle2's ring is slots 3, 6, 7, 8, 9 and 10, and it shares slot 3 with
					// circle1. Going up, 3 moves to 6 and 10 wraps to 3. Going down, 3 moves to 10
					// and 6 returns to 3.
					if (index == 3) {
						if (dir > 0) {
							nextIndex = 6;
						} else {
							nextIndex = 10;
						}
					} else if (index == 10 && dir > 0) {
						nextIndex = 3;
					} else if (index == 6 && dir < 0) {
						nextIndex = 3;
					} else {
						nextIndex = index + dir;
					}
				}
				break;
			case 2:

				if (this == gameCtrl.circle1) {
					nextIndex = ELTENIXUtilities.GetNextIndexInTurn(index, dir, 6);
				}
				if (this == gameCtrl.circle2) {
					// circle2 numbers its slots from offset 6 and turns the same way as dir.
					nextIndex = 6 + ELTENIXUtilities.GetNextIndexInTurn(index - 6, dir, 6);
				}
				break;
			}
			return gameCtrl.animalPos[nextIndex];
		}




	}
}
