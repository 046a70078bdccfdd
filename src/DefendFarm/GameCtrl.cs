using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using PublicDefinitions;

namespace DefendFarm {
	/// <summary>
	/// Runs the chosen level: builds the two rings and the animals on their slots from the level's
	/// text, puts the game in play and, after each turn, applies the animals' rules. A predator
	/// next to its prey loses the level; it is won once no animal wishes to eat or drink and the
	/// animals of each kind stand together. Either way the level screen follows.
	/// </summary>
	public class GameCtrl : Singleton<GameCtrl> {

		/// <summary>
		/// How one kind is drawn: name is the animal type without its wishes ("Cow" for
		/// "CowEatDrink"), index the Animator's animal, offset the picture's place on its slot.
		/// </summary>
		[System.Serializable]
		public class AnimalInfo {
			public string name;
			public int index;
			public Vector3 offset;
		}

		// The eat lunge of an animal lasts 0.22 seconds.
		public const float cEatTime = 0.25f;
		public const float cEndTime = 2f;

		public GameObject animalPrefab;
		public RectTransform board;
		public GameCircle circle1, circle2;
		public Text currentStep;
		public List<AnimalInfo> animalInfos;
		public GameStateClass gameState = new GameStateClass();
		public int circleType;
		public int moveStep;
		public List<Vector3> animalPos = new List<Vector3>();
		public List<Animal> animalList = new List<Animal>();

		void Start() {
			LoadLevel(Singleton<GameManager>.Instance.currentLevel);
			currentStep.text = moveStep.ToString();
			gameState.EnterToNextState();
			Singleton<AudioManager>.Instance.PlayGameMusic();
		}

		/// <summary>
		/// Reads Resources DefendFarm/Level{level}: a first line "circleType circle1Buttons
		/// circle2Buttons" (buttons as GameCircle.InitCircle takes them), then "animalType slot"
		/// for each animal.
		/// </summary>
		void LoadLevel(int level) {
			string[] lines = Resources.Load<TextAsset>("DefendFarm/Level" + level).text.Split('\n');
			string[] head = lines[0].Trim().Split(' ');
			circleType = int.Parse(head[0]);
			Vector3[] centres = BuildSlots(circle1.circleRadius);
			circle1.InitCircle(board, centres[0], head[1]);
			circle2.InitCircle(board, centres[1], head[2]);
			for (int i = 1; i < lines.Length; i++) {
				string[] parts = lines[i].Trim().Split(' ');
				if (parts.Length < 2) {
					continue;
				}
				Animal animal = Instantiate(animalPrefab, board).GetComponent<Animal>();
				animal.animalType = parts[0];
				animalList.Add(animal);
				string kind = parts[0].Replace("Eat", string.Empty).Replace("Drink", string.Empty);
				StartCoroutine(animal.Init(board, animalInfos.Find(info => info.name == kind), animalPos[int.Parse(parts[1])]));
			}
		}

		/// <summary>
		/// Lays out animalPos round the two ring centres as GameCircle turns them, and returns the
		/// centres. Ring 1 holds slots 0-5 counterclockwise. Ring 2 holds 4-9 clockwise, sharing 4
		/// and 5 (circleType 0); or 3 and 6-10 counterclockwise, touching ring 1 at 3 (type 1); or
		/// 6-11 counterclockwise, apart from ring 1 (type 2).
		/// </summary>
		Vector3[] BuildSlots(float r) {
			Vector3 centre1, centre2;
			float start1, start2, turn2;
			int count2;
			switch (circleType) {
			case 0:
				centre1 = new Vector3(-r * Mathf.Sqrt(3f) / 2f, 0f, 0f);
				start1 = 90f;
				start2 = 90f;
				turn2 = -60f;
				count2 = 4;
				break;
			case 1:
				centre1 = new Vector3(-r, 0f, 0f);
				start1 = 180f;
				start2 = 240f;
				turn2 = 60f;
				count2 = 5;
				break;
			default:
				centre1 = new Vector3(-1.5f * r, 0f, 0f);
				start1 = 0f;
				start2 = 180f;
				turn2 = 60f;
				count2 = 6;
				break;
			}
			centre2 = -centre1;
			animalPos.Clear();
			for (int i = 0; i < 6; i++) {
				animalPos.Add(centre1 + OnRing(r, start1 + 60f * i));
			}
			for (int i = 0; i < count2; i++) {
				animalPos.Add(centre2 + OnRing(r, start2 + turn2 * i));
			}
			return new Vector3[] { centre1, centre2 };
		}

		static Vector3 OnRing(float r, float degrees) {
			float a = degrees * Mathf.Deg2Rad;
			return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), 0f);
		}

		/// <summary>
		/// After a turn: waits for the spin, lets the animals eat or drink, then lets predators eat
		/// their prey, then ends the level lost or won, or puts it back in play. No ring turns
		/// meanwhile, as animals off their slots would be lost to both rings.
		/// </summary>
		public IEnumerator CheckGameEnded() {
			gameState.CurState = GameStateClass.GameState.GameState_Pause;
			yield return new WaitForSeconds(GameCircle.cSpinTime);
			foreach (Animal animal in animalList) {
				animal.CheckAnimalHaveDinner();
			}
			bool eaten = false;
			foreach (Animal animal in animalList) {
				if (animal.CheckEatAnimal()) {
					eaten = true;
				}
			}
			yield return new WaitForSeconds(cEatTime);
			if (eaten) {
				Singleton<AudioManager>.Instance.PlayGameLose();
			} else if (AnimalsContent()) {
				Singleton<AudioManager>.Instance.PlayGameWin();
			} else {
				gameState.CurState = GameStateClass.GameState.Operating;
				yield break;
			}
			gameState.EnterToNextState();
			yield return new WaitForSeconds(cEndTime);
			Singleton<GameManager>.Instance.BackToLevels();
		}

		/// <summary>
		/// True when no animal wishes to eat or drink and each kind is one connected group: every
		/// animal still unchecked starts a group, which checks its same-type neighbours.
		/// </summary>
		bool AnimalsContent() {
			foreach (Animal animal in animalList) {
				animal.animalChecked = "Unchecked";
			}
			List<string> groups = new List<string>();
			foreach (Animal animal in animalList) {
				if (!animal.AnimalNeedCheck()) {
					continue;
				}
				if (groups.Contains(animal.animalType) || animal.animalType.Contains("Eat") || animal.animalType.Contains("Drink")) {
					return false;
				}
				groups.Add(animal.animalType);
				animal.SetUncheckedAnimalCheckedAndFindNext();
			}
			return true;
		}
	}
}
