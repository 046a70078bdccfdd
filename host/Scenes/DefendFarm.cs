/*
 * Builds DefendFarm's menu and game scenes in code and registers each builder under the scene name
 * GameManager defines for it. Both builders create their own EventSystem and audio through Sounds.
 * In the menu, one UIGroupManager on the Menu canvas switches between the MainMenu, Loading and
 * Level groups by the names passed to Group. In the game, a GameCtrl on the canvas is given the
 * board, the move text, two rings, the animal table and the animal prefab. BoardView then reads
 * GameCtrl and AudioManager back through their singletons every frame.
 */
using System.Collections.Generic;
using System.Linq;
using BraroZa;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.Scenes.Build;

namespace Host.Scenes
{
    using global::DefendFarm;

    /// <summary>DefendFarm's two scenes: the menu (main menu, loading bar, level screen) and the game
    /// (two rings with their spin buttons, the move counter, the animal prefab and the sounds).</summary>
    public static class DefendFarm
    {
        /// <summary>
        /// Equal to the menu scene's name, so the first scene is the one BuildMenu makes.
        /// </summary>
        public const string FirstScene = GameManager.cMenuScene;

        public static void Register()
        {
            Engine.RegisterScene(GameManager.cMenuScene, BuildMenu);
            Engine.RegisterScene(GameManager.cGameScene, BuildGame);
        }

        static void Sounds()
        {
            // The AudioManager gets an AudioSource on its own object and a second AudioSource on a
            // child for music, which loops.
            var audioManager = Add<AudioManager>("AudioManager");
            audioManager.gameObject.AddComponent<AudioSource>();
            audioManager.musicAS = Add<AudioSource>("Music", audioManager.transform);
            audioManager.musicAS.loop = true;
            Clips(audioManager);
        }

        static void BuildMenu()
        {
            var gameManager = Add<GameManager>("GameManager");
            var es = Add<EventSystem>("EventSystem");
            Sounds();

            var menu = UI("Menu");
            var groups = menu.gameObject.AddComponent<UIGroupManager>();
            // The menu's UIGroupManager and MenuUIManager sit on one object, and the MenuUIManager
            // gets the EventSystem made just above.
            menu.gameObject.AddComponent<MenuUIManager>().eventSystem = es;

            var main = UI<MainMenuUIManager>("MainMenu", menu, false);
            main.logoTs = UI<TweenScale>("Logo", main.transform);
            main.logoTs.from = Vector3.zero;
            main.logoTs.duration = 0.5f;
            // The Start button opens the loading screen, which shows the levels once its bar is full.
            Button("Start", main.transform, "Start", groups, "ShowUIGroup:Loading");

            var loading = UI<LoadingUIManager>("Loading", menu, false);
            loading.progressImg = UI<Image>("Progress", loading.transform);
            Text("LoadingText", loading.transform, "Loading");

            var level = UI("Level", menu, false);
            // Makes buttons Level1 to Level3, labelled "1" to "3", each calling StartLevel on the
            // GameManager with its own number; i = 2 gives "Level2", "2" and "StartLevel:2".
            for (int i = 1; i <= 3; i++) Button("Level" + i, level, i.ToString(), gameManager, "StartLevel:" + i);

            // These group names must match the "ShowUIGroup:" targets on the buttons, such as
            // "Loading" on the Start button.
            Group(groups, "MainMenu", main.gameObject);
            Group(groups, "Loading", loading.gameObject);
            Group(groups, "Level", level.gameObject);
        }

        static void BuildGame()
        {
            Add<EventSystem>("EventSystem");
            Sounds();

            var canvas = UI("Game");
            var ctrl = canvas.gameObject.AddComponent<GameCtrl>();
            ctrl.board = UI("Board", canvas);
            ctrl.currentStep = Text("Step", canvas, "");
            ctrl.circle1 = Ring("Ring1", canvas);
            ctrl.circle2 = Ring("Ring2", canvas);

            // Each name's position in this array becomes its index, so Fox is 0, Cow is 5 and
            // CowWater is 11; every offset is zero.
            var names = new[] { "Fox", "Eagle", "Dino", "Rabbit", "Chick", "Cow", "RabbitFood", "ChickFood", "CowFood", "RabbitWater", "ChickWater", "CowWater" };
            ctrl.animalInfos = names.Select((n, i) => new GameCtrl.AnimalInfo { name = n, index = i, offset = Vector3.zero }).ToList();

            var animal = UI<Animal>("Animal");
            var picture = UI<SpriteRenderer>("Picture", animal.transform);
            animal.animalSprite = picture;
            animal.animalTransform = (RectTransform)picture.transform;
            animal.animalAnimator = picture.gameObject.AddComponent<Animator>();
            animal.eatDrinkImg = UI<SpriteRenderer>("Wish", animal.transform, false);
            var food = Asset<Sprite>("wishFood");
            var water = Asset<Sprite>("wishWater");
            var both = Asset<Sprite>("wishFoodWater");
            // EatDrink and DrinkEat use the same combined sprite and differ only by name.
            animal.eatDrinkInfo = new List<Animal.EatDrinkInfo>
            {
                new Animal.EatDrinkInfo { name = "Eat", sprite = food },
                new Animal.EatDrinkInfo { name = "Drink", sprite = water },
                new Animal.EatDrinkInfo { name = "EatDrink", sprite = both },
                new Animal.EatDrinkInfo { name = "DrinkEat", sprite = both },
            };
            animal.matNormal = Asset<Material>("normal");
            animal.matGray = Asset<Material>("gray");
            animal.matHighlight = Asset<Material>("highlight");
            // The Animal is fully built before it becomes a prefab, so every copy GameCtrl makes
            // carries these sprites, animator and materials.
            ctrl.animalPrefab = Prefab(animal.gameObject);

            // BoardView writes to its own Text, also named Board, and not to the Board
            // RectTransform held by GameCtrl.
            Add<BoardView>("BoardView", canvas).board = Text("Board", canvas, "");
        }

        /// <summary>A ring with its four spin buttons, hidden until the level shows them: 0 and 1 the
        /// pair, 2 the clockwise one alone, 3 the counterclockwise one alone.</summary>
        static GameCircle Ring(string name, Transform parent)
        {
            var ring = UI<GameCircle>(name, parent);
            ring.circleRadius = 120f;
            // Entries 0 and 2 get dir -1 and a "CW" name, entries 1 and 3 get dir 1 and a "CCW"
            // name, so each direction appears once in the pair and once alone.
            var dirs = new[] { -1, 1, -1, 1 };
            ring.spinBtn = dirs.Select(d => UI<SpinButton>(name + (d < 0 ? "CW" : "CCW"), ring.transform, false)).ToArray();
            for (int i = 0; i < 4; i++) ring.spinBtn[i].dir = dirs[i];
            return ring;
        }

        /// <summary>Host side, not in the game: writes the board into a Text for `show`, as
        /// "slot:type" for each slot ("-" where none stands), and the last sound effect played.</summary>
        public class BoardView : MonoBehaviour
        {
            public Text board;

            /// <summary>
            /// LateUpdate runs after every Update in the frame, so the text shows positions after
            /// that frame's moves.
            /// </summary>
            void LateUpdate()
            {
                var ctrl = Singleton<GameCtrl>.Instance;
                board.text = string.Join(" ", ctrl.animalPos.Select((pos, i) =>
                {
                    // A slot is filled by the first animal whose local position lies within one
                    // unit of it: slot (50, 0, 0) and an animal at (50.5, 0, 0) give a squared
                    // distance of 0.25, which matches.
                    var a = ctrl.animalList.FirstOrDefault(x => (x.rectTransform.localPosition - pos).sqrMagnitude < 1);
                    return i + ":" + (a != null ? a.animalType : "-");
                })) + " sound:" + Singleton<AudioManager>.Instance.audio.lastOneShot?.name;
            }
        }
    }
}
