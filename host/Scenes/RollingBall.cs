/*
 * Registers a single scene. Its build first turns each board in Boards into a level object and
 * registers it with Resources as Levels/LevelN, then registers two materials and assembles the
 * menu, the level page and the game objects. One GameManager object carries both the
 * UIGroupManager and the BallGameManager. The three top-level objects become its Menu, Level and
 * Game groups, whose keys button arguments such as LoadLevel:Level refer to. Each board character
 * becomes a piece through BuildLevel and Piece, and Place, Body and Trigger add the position, tag,
 * Rigidbody and trigger collider that pieces share. The guide arrows match the first level's
 * layout.
 */
using BraroZa;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Utility;
using static Host.Scenes.Build;

namespace Host.Scenes
{
    /// <summary>The RollingBall scene: the menu, level page and game screen as UI groups of the
    /// GameManager, the audio and effects, and the level prefabs Resources "Levels/Level1".."Level15"
    /// built from the text boards below.</summary>
    public static class RollingBall
    {
        public const string FirstScene = "RollingBall";

        /// <summary>Row 0 lies at z = -1 (the far side: "up" tilts toward it), column 0 at x = 1.
        /// # wall, B ball, C cylinder, R red ball, O obstacle, G goal, Y yellow cross, X red cross.</summary>
        public static readonly string[][] Boards =
        {
            new[] { "#####", "#B..#", "###.#", "###G#", "#####" },
            new[] { "#######", "#B.Y..#", "###.###", "###G###", "#######" },
            new[] { "########", "####.###", "#B..O.G#", "########" },
            new[] { "#######", "#B.X..#", "#.....#", "#..G..#", "#######" },
            new[] { "########", "#B..O.G#", "#......#", "#...R..#", "########" },
            new[] { "#########", "#C......#", "#######.#", "#...G...#", "#########" },
            new[] { "######", "#B..G#", "#....#", "#B...#", "####G#", "######" },
            new[] { "########", "#B..Y..#", "####.###", "###.O.##", "####G###", "########" },
            new[] { "##########", "#B.......#", "########.#", "#........#", "#.########", "#........#", "########.#", "#G.......#", "##########" },
            new[] { "########", "#B....G#", "#......#", "#B..Y..#", "####G###", "########" },
            new[] { "#######", "#R.B..#", "#.....#", "#....G#", "#######" },
            new[] { "#######", "#B..X.#", "#.###.#", "#.O.G.#", "#######" },
            new[] { "#########", "#B.....G#", "#.......#", "#C......#", "#......G#", "#########" },
            new[] { "########", "#B.O..G#", "###.####", "###Y####", "###R####", "########" },
            new[] { "##########", "#B.......#", "########.#", "#........#", "#.########", "#...Y....#", "####.#####", "####.....#", "#######G.#", "##########" },
        };

        public static void Register()
        {
            Engine.RegisterScene(FirstScene, BuildScene);
        }

        static void BuildScene()
        {
            // Levels are built before anything else in the scene. Board i is registered as Level(i
            // + 1), so Boards[0] becomes Levels/Level1 and the 15 boards give Level1 to Level15.
            for (int i = 0; i < Boards.Length; i++)
                Resources.Register("Levels/Level" + (i + 1), BuildLevel(i + 1, Boards[i]));

            // These two material paths are registered from Asset lookups. The Snaker registration
            // registers the same two paths as well.
            Resources.Register("Materials/normal", Asset<Material>("normal"));
            Resources.Register("Materials/gray", Asset<Material>("gray"));

            var manager = Object("GameManager");
            var groups = manager.AddComponent<UIGroupManager>();
            // Both components go on the same object, and LevelUIManager later receives that object
            // as groupUIManager.
            var gameManager = manager.AddComponent<BallGameManager>();

            var audio = Add<BallAudioCtrl>("Audio");
            audio.gameObject.AddComponent<AudioSource>();
            audio.musicAS = Add<AudioSource>("Music", audio.transform);
            audio.musicAS.loop = true;
            Clips(audio);

            var effects = Add<EffectManager>("EffectManager");
            // Each effect is keyed by the name passed to Effect, so the keys are Success and
            // Explosion.
            effects.effects.Add(Effect("Success"));
            effects.effects.Add(Effect("Explosion"));

            var menu = UI("Menu");
            Text("Title", menu, "滚动小球");
            // The listener string puts an argument after the colon. Level is the key of the level
            // page group that is added at the end of this method.
            Button("Play", menu, "开始游戏", gameManager, "LoadLevel:Level");
            var sound = Button("Sound", menu, "声音", null, null);
            var audioButton = sound.gameObject.AddComponent<AudioButton>();
            audioButton.img = sound.GetComponent<Image>();
            audioButton.onSprite = Asset<Sprite>("soundOn");
            audioButton.offSprite = Asset<Sprite>("soundOff");
            // The sound button is created with no target. Its click is wired afterwards to the
            // AudioButton's ChangeVolume, and that AudioButton holds the button's Image and both
            // sound sprites.
            sound.onClick.AddPersistentListener(audioButton, "ChangeVolume");
            var redBall = Add<RedBallTransform>("MenuRedBall", menu);
            redBall.startPoint = Object("RedBallStart", menu).transform;
            redBall.endPoint = Object("RedBallEnd", menu).transform;
            // The red ball's start point stays at the menu's origin, and its end point is 2 units
            // to the right.
            redBall.endPoint.localPosition = new Vector3(2, 0, 0);
            Add<YellowBallTransform>("MenuYellowBall", menu).transform.localPosition = new Vector3(0, 1, 0);

            var levelPage = UI("LevelPage", null, false);
            levelPage.gameObject.AddComponent<LevelUIManager>().groupUIManager = manager;
            var list = UI("Levels", levelPage);
            // The loop starts at n = 1, so index 0 of cMovesByLevel gets no button, and
            // cMovesByLevel.Length - 1 buttons are built, named LevelBtn1 and up.
            for (int n = 1; n < RollingBallGameCtrl.cMovesByLevel.Length; n++)
            {
                var button = Button("LevelBtn" + n, list, "", null, null);
                // Buttons sit five to a row, 120 apart. n = 1 is at (-240, 120), n = 5 is at (240,
                // 120), n = 6 wraps to (-240, 0), and n = 11 is at (-240, -120).
                button.transform.localPosition = new Vector3(-240 + 120 * ((n - 1) % 5), 120 - 120 * ((n - 1) / 5), 0);
                var item = button.gameObject.AddComponent<LevelItem>();
                button.onClick.AddPersistentListener(item, "SelectLevel");
                item.levelBtn = button;
                item.levelImg = button.GetComponent<Image>();
                // Passing true lets GetComponentInChildren find the label even when it is
                // inactive. The Outline is then added to that label.
                item.levelNameTxt = button.GetComponentInChildren<Text>(true);
                item.textOutLine = item.levelNameTxt.gameObject.AddComponent<Outline>();
                item.tp = button.gameObject.AddComponent<TweenPos>();
                item.normalColor = new Color(0.2f, 0.4f, 0.8f);
                item.disableColor = new Color(0.5f, 0.5f, 0.5f);
            }
            Button("LevelBack", levelPage, "返回", gameManager, "LoadLevel:Menu");

            var game = Object("Game", null, false);
            var ctrl = game.AddComponent<RollingBallGameCtrl>();
            var board = Object("Board", game.transform);
            // The board is at x 5.5 and z -5.5, the same as the centre of each level's floor, so
            // the camera target sits above the middle of that floor.
            board.transform.localPosition = new Vector3(5.5f, 0, -5.5f);
            ctrl.camTarget = Object("CamTarget", board.transform).transform;
            var camera = Add<Camera>("Main Camera", game.transform);
            camera.gameObject.tag = "MainCamera";
            ctrl.cameraCtrl = camera.gameObject.AddComponent<SmoothFollow>();
            // SmoothFollow follows the board's CamTarget child, not the ball.
            ctrl.cameraCtrl.target = ctrl.camTarget;

            var ui = UI("GameUI", game.transform);
            var uiCtrl = ctrl.UICtrl = ui.gameObject.AddComponent<BallGameUICtrl>();
            uiCtrl.levelTxt = Text("LevelText", ui, "");
            uiCtrl.movesTxt = Text("MovesText", ui, "");
            Button("Undo", ui, "撤销", uiCtrl, "Undo");
            Button("Back", ui, "返回", uiCtrl, "BackToLevel");
            var result = UI("ResultPanel", ui, false);
            uiCtrl.resultPanel = result.gameObject;
            uiCtrl.resultTxt = Text("ResultText", result, "");
            Button("ResultRestart", result, "重玩", uiCtrl, "RestartGame");
            uiCtrl.nextBtn = Button("ResultNext", result, "下一关", uiCtrl, "NextGame").gameObject;
            Button("ResultBack", result, "返回", uiCtrl, "BackToLevel");

            var guide = UI("Guide", ui, false);
            uiCtrl.guidePanel = guide.gameObject;
            // Entry 0 is left null, and the three guide texts fill indices 1 to 3.
            uiCtrl.gameGuide.guideContents = new[] { null,
                Text("Guide1", guide, "按方向键或滑动屏幕倾斜棋盘，小球滚到圆圈里就过关").gameObject,
                Text("Guide2", guide, "黄色十字会让小球停下").gameObject,
                Text("Guide3", guide, "箱子只在有空位时才会移动").gameObject };
            Button("GuideClose", guide, "知道了", uiCtrl, "CloseGuide");
            // Level 1's two moves: right, then toward the near side (down).
            uiCtrl.gameGuide.guideArrows = new[] { Arrow("GuideArrow1", game, new Vector3(2, 1, -2), Vector3.right),
                Arrow("GuideArrow2", game, new Vector3(4, 1, -2), Vector3.back) };

            // The Menu and Level groups hold the UI roots' objects, and the Game group holds the
            // plain Game object, which starts inactive.
            groups.myUIGroupsList.Add(new UIGroupManager.UIGroup { key = "Menu", objects = new[] { menu.gameObject } });
            groups.myUIGroupsList.Add(new UIGroupManager.UIGroup { key = "Level", objects = new[] { levelPage.gameObject } });
            groups.myUIGroupsList.Add(new UIGroupManager.UIGroup { key = "Game", objects = new[] { game } });
        }

        /// <summary>
        /// Creates an inactive position tween at at that moves one unit along dir. In level 1 the
        /// ball starts at row 1, column 1, which is x = 2, z = -2, so arrow 1 sits one unit above
        /// it. Rolling right, the ball stops at column 3 next to the wall, x = 4, which is where
        /// arrow 2 points back.
        /// </summary>
        static TweenPos Arrow(string name, GameObject game, Vector3 at, Vector3 dir)
        {
            var arrow = Add<TweenPos>(name, game.transform, false);
            arrow.from = at;
            arrow.to = at + dir;
            arrow.transform.localPosition = at;
            return arrow;
        }

        static EffectManager.Effect Effect(string key)
        {
            // Builds a scene object with a ParticleSystem and an EffectItem, then stores what
            // Prefab returns for that object under key.
            var go = Object(key);
            go.AddComponent<ParticleSystem>();
            go.AddComponent<EffectItem>();
            return new EffectManager.Effect { key = key, prefab = Prefab(go) };
        }

        static GameObject BuildLevel(int level, string[] rows)
        {
            var root = Object("Level" + level);
            // The root carries the RollingBallLevelCtrl, and every floor and piece object is
            // placed under it.
            root.AddComponent<RollingBallLevelCtrl>();
            var floor = Add<BoxCollider>("Floor", root.transform);
            // The floor's centre is at y = -0.95 and it is 1 high, so its top is at -0.45, where a
            // 0.45-radius ball centred at y = 0 rests. It spans x from -0.5 to 11.5 and z from
            // -11.5 to 0.5, which covers boards of up to 10 columns and 10 rows.
            floor.transform.localPosition = new Vector3(5.5f, -0.95f, -5.5f);
            floor.size = new Vector3(12, 1, 12);
            for (int row = 0; row < rows.Length; row++)
            {
                for (int col = 0; col < rows[row].Length; col++)
                    Piece(rows[row][col], root.transform, new Vector3(col + 1, 0, -(row + 1)));
            }
            return Prefab(root);
        }

        static void Piece(char kind, Transform level, Vector3 at)
        {
            // Characters with no case, such as '.', add nothing, so those cells have only the
            // floor beneath them.
            switch (kind)
            {
                case '#':
                    Place<StillObject>("Still", level, at).gameObject.AddComponent<BoxCollider>();
                    break;
                case 'B':
                    // global:: selects the RollingBall component type rather than this static
                    // class, which has the same name.
                    var ball = Body<global::RollingBall>("Ball", level, at, "Player");
                    ball.gameObject.AddComponent<SphereCollider>().radius = 0.45f;
                    ball.gameObject.AddComponent<Renderer>().material = Asset<Material>("ball");
                    var eyes = ball.gameObject.AddComponent<BlinkingEyes>();
                    eyes.openEyesTexture = Asset<Texture>("openEyes");
                    eyes.closeEyesTexture = Asset<Texture>("closeEyes");
                    eyes.noneEyesTexture = Asset<Texture>("noneEyes");
                    break;
                case 'C':
                    var capsule = Body<RollingCylinder>("Ball_Cylinder", level, at, "Player").gameObject.AddComponent<CapsuleCollider>();
                    capsule.radius = 0.45f;
                    capsule.height = 0.9f;
                    break;
                case 'R':
                    // The red ball is a Rigidbody body like the player's ball, but it is tagged
                    // Untagged instead of Player.
                    Body<RedBall>("Ball_Red", level, at, "Untagged").gameObject.AddComponent<SphereCollider>().radius = 0.45f;
                    break;
                case 'O':
                    // Obstacles are tagged GameObject. Their 0.9 box is just under one cell, so
                    // neighbouring obstacles and walls do not overlap.
                    Body<Obstacle>("Obstacle", level, at, "GameObject").gameObject.AddComponent<BoxCollider>().size = Vector3.one * 0.9f;
                    break;
                case 'G':
                    var goal = Place<GamePoint>("GamePoint", level, at);
                    Trigger(goal);
                    var effect = Add<ParticleSystem>("GamePointBallEffect", goal.transform);
                    effect.gameObject.AddComponent<ParticleSystemRenderer>().material = Asset<Material>("pointEffect");
                    break;
                case 'Y':
                case 'X':
                    // Y and X share this case. kind chooses the name and myType, while both
                    // crosses receive the same two-sprite array.
                    var cross = Place<Cross>(kind == 'Y' ? "CrossYellow" : "CrossRed", level, at);
                    cross.myType = kind == 'Y' ? Cross.CrossType.Yellow : Cross.CrossType.Red;
                    cross.crossSprite = new[] { Asset<Sprite>("yellowCross"), Asset<Sprite>("redCross") };
                    cross.gameObject.AddComponent<SpriteRenderer>();
                    Trigger(cross);
                    break;
            }
        }

        /// <summary>
        /// Adds T under the level and sets its local position. Every kind of piece is created
        /// through this method.
        /// </summary>
        static T Place<T>(string name, Transform level, Vector3 at) where T : Component
        {
            var piece = Add<T>(name, level);
            piece.transform.localPosition = at;
            return piece;
        }

        /// <summary>
        /// Place, plus a tag and a Rigidbody. Ball, cylinder, red ball and obstacle are the pieces
        /// built this way.
        /// </summary>
        static T Body<T>(string name, Transform level, Vector3 at, string tag) where T : Component
        {
            var piece = Place<T>(name, level, at);
            piece.gameObject.tag = tag;
            piece.gameObject.AddComponent<Rigidbody>();
            return piece;
        }

        static void Trigger(Component piece)
        {
            // Goals and crosses get a half-cell box set as a trigger, added alongside their own
            // component.
            var box = piece.gameObject.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = Vector3.one * 0.5f;
        }
    }
}
