/*
 * Builds DownHill as a single scene: a camera, audio, an EffectManager with one particle prefab
 * per effect key, and a GameManager object whose UIGroupManager switches between the Home and Game
 * groups. Home holds the main menu, with its logo tween and hopping menu character, and the
 * six-slot character carousel. Game holds the GameCtrl with its StepManager, the player and mirror
 * player, and a GameUIManager whose own groups are the HUD, pause, game over and treasure box
 * panels. Tweens are created disabled, and their finish events are tied to named methods on the
 * panels, which chains the menu and box animations.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host.Scenes
{
    using global::DownHill;
    using BraroZa;
    using static Build;

    /// <summary>The DownHill scene: the home menu (main menu, character carousel), the game (tiles,
    /// player and its mirror, HUD, pause, game over, treasure box), the tile and bus prefabs, the
    /// effects and the sounds, with buttons and tween ends wired as the scene wires them.</summary>
    public static class DownHill
    {
        public const string FirstScene = "DownHill";

        /// <summary>
        /// One particle effect prefab is made per key; only fire and poison loop.
        /// </summary>
        static readonly string[] effectKeys = { "fire", "tnt", "Antidote", "Die_Poison", "Die_Fire", "poison", "sand", "water", "grass", "star", "Die_Spike", "Die_AI" };

        public static void Register()
        {
            Engine.RegisterScene("DownHill", BuildScene);
            // Puts the normal and gray materials in Resources under path keys, so a load by those
            // paths finds them.
            Resources.Register("Materials/normal", Asset<Material>("normal"));
            Resources.Register("Materials/gray", Asset<Material>("gray"));
        }

        static void BuildScene()
        {
            var es = Add<EventSystem>("EventSystem");
            var cam = Add<Camera>("Main Camera");
            cam.tag = "MainCamera";

            var audio = Add<AudioManager>("AudioManager");
            audio.gameObject.AddComponent<AudioSource>();
            audio.musicAS = Add<AudioSource>("Music", audio.transform);
            audio.musicAS.loop = true;
            Clips(audio);

            var effects = Add<EffectManager>("EffectManager");
            // The chained assignment gives the EffectManager the main camera as both its follow
            // camera and its effect camera.
            effects.followCamera = effects.effectCamera = cam;
            foreach (var key in effectKeys)
            {
                var ps = Add<ParticleSystem>("Effect_" + key);
                ps.loop = key == "fire" || key == "poison";
                ps.gameObject.AddComponent<EffectItem>();
                effects.effects.Add(new EffectManager.Effect { key = key, prefab = Prefab(ps.gameObject) });
            }

            // The GameManager component shares its object with the top-level UIGroupManager, and
            // that manager's only groups are Home and Game.
            var manager = Add<UIGroupManager>("GameManager");
            var gameManager = manager.gameObject.AddComponent<GameManager>();
            var home = UI("Home");
            var game = Object("Game");
            Group(manager, "Home", home.gameObject);
            Group(manager, "Game", game);

            gameManager.menuUIManager = BuildHome(home, es);
            BuildGame(game.transform, es);
        }

        /// <summary>
        /// Makes a UI tween that starts disabled; when a target is given, finishing the tween calls
        /// the named method on it, while a null target leaves the tween with no finish call, as
        /// with BoxBottom and BoxStarNum.
        /// </summary>
        static T Tween<T>(string name, Transform parent, float duration, UnityEngine.Object target, string method) where T : TweenMain
        {
            var tween = UI<T>(name, parent);
            tween.duration = duration;
            tween.enabled = false;
            if (target != null) tween.OnFinished.AddPersistentListener(target, method);
            return tween;
        }

        /// <summary>Six character models (children 0-5) under parent, hidden, each with its renderer.</summary>
        static void Roles(Transform parent)
        {
            // Children 0 to 5 each get the material role0 to role5, so a child's index matches its
            // material's number.
            for (int i = 0; i < 6; i++)
                Add<MeshRenderer>("Role" + i, parent, false).material = Asset<Material>("role" + i);
        }

        static MenuUIManager BuildHome(RectTransform home, EventSystem es)
        {
            var groups = home.gameObject.AddComponent<UIGroupManager>();
            var menu = home.gameObject.AddComponent<MenuUIManager>();

            var mainPanel = UI<MainMenuUIManager>("MainMenu", home);
            mainPanel.eventSystem = es;
            // The logo moves from y 400 to y 200 over half a second, and ShowMenuObjects runs on
            // the main menu when the move ends.
            mainPanel.logoTp = Tween<TweenPos>("Logo", mainPanel.transform, 0.5f, mainPanel, "ShowMenuObjects");
            mainPanel.logoTp.from = new Vector3(0, 400, 0);
            mainPanel.logoTp.to = new Vector3(0, 200, 0);
            mainPanel.menuObjects = new[] {
                Button("Characters", mainPanel.transform, "角色", menu, "LoadSelectPlayer").gameObject,
                Button("StartGame", mainPanel.transform, "开始游戏", menu, "StartGame").gameObject };
            var hopper = Add<PlayerMovingAndJumping>("MenuHopper", mainPanel.transform);
            hopper.player = Object("MenuRole", hopper.transform);
            Add<Shadow>("Shadow", hopper.player.transform);
            hopper.initPlayerScale = Vector3.one;
            hopper.jump = true;
            // Three target positions match the three steps, which the loop indexes from 0 to 2.
            hopper.targetPos = new[] { new Vector3(-1, 0, 0), Vector3.zero, new Vector3(1, 0, 0) };
            hopper.steps = new Transform[3];
            for (int i = 0; i < 3; i++)
            {
                hopper.steps[i] = Object("MenuStep" + i, hopper.transform).transform;
                // Each step sits one unit below its target, so target (-1, 0, 0) gives a step at
                // (-1, -1, 0).
                hopper.steps[i].localPosition = hopper.targetPos[i] + Vector3.down;
            }

            var select = UI<SelectRoleUIManager>("SelectPlayer", home);
            select.eventSystem = es;
            // When the strip's move ends, UpdateTransition runs on the role selector.
            select.contentTp = Tween<TweenPos>("RoleStrip", select.transform, 0.3f, select, "UpdateTransition");
            select.forSelectItem = new GameObject[6];
            for (int i = 0; i < 6; i++)
            {
                var item = UI<RoleItem>("RoleSlot" + i, select.contentTp.transform);
                // Slots are spaced deltaPosition apart with slot 2 at the centre: slot 0 sits at
                // -2 × deltaPosition and slot 5 at 3 × deltaPosition.
                item.transform.localPosition = new Vector3((i - 2) * select.deltaPosition, 0, 0);
                item.roleTrans = Object("Roles", item.transform).transform;
                Roles(item.roleTrans);
                select.forSelectItem[i] = item.gameObject;
            }
            select.selectEffect = Object("SelectEffect", select.transform, false);
            select.selectPs = new[] { Add<ParticleSystem>("SelectSparks", select.selectEffect.transform) };
            Button("RoleLeft", select.transform, "<", select, "LeftArrow");
            Button("RoleRight", select.transform, ">", select, "RightArrow");
            select.selectPlayerButton = Button("RoleSelect", select.transform, "选择", select, "SelectPlayer").gameObject;
            // The buy button starts hidden, and its own Image is the one the selector uses as
            // unlockImg.
            var buy = Button("RoleBuy", select.transform, "", select, "BuyPlayer", false);
            select.unlockPlayerButton = buy.gameObject;
            select.unlockImg = buy.GetComponent<Image>();
            select.starImg = UI<Image>("RoleBuyStar", buy.transform);
            select.priceTxt = Text("RolePrice", buy.transform, "");
            select.priceTxt.gameObject.AddComponent<Outline>();
            select.starTxt = Text("RoleStars", select.transform, "0");
            select.normalColor = new Color(0.4f, 0.2f, 0f, 1f);
            select.grayColor = new Color(0.3f, 0.3f, 0.3f, 1f);

            Group(groups, "MainMenu", mainPanel.gameObject);
            Group(groups, "SelectPlayer", select.gameObject);
            return menu;
        }

        static void BuildGame(Transform game, EventSystem es)
        {
            var ctrl = Add<GameCtrl>("GameCtrl", game);
            var steps = ctrl.stepManager = Add<StepManager>("StepManager", game);
            steps.stepParent = Object("Steps", game).transform;
            steps.stepPrefab = StepPrefab();
            steps.busPrefab = BusPrefab();
            steps.mapText = Resources.Load<TextAsset>("DownHillMap");

            var camTarget = Object("CamTarget", game).transform;
            // The camera target and the player start at the same point, (2, 1, -2).
            camTarget.position = new Vector3(2, 1, -2);
            var player = ctrl.player = Add<Player>("Player", game);
            player.transform.position = new Vector3(2, 1, -2);
            Roles(player.transform);
            player.shieldObj = Object("ShieldBubble", player.transform, false);
            player.camTarget = camTarget;
            Body(player.gameObject);
            // The mirror player hangs under the camera target two units below it, so it follows
            // the target rather than the player itself.
            player.mirrorPlayer = Add<MirrorPlayer>("MirrorPlayer", camTarget);
            player.mirrorPlayer.player = player.gameObject;
            player.mirrorPlayer.transform.localPosition = new Vector3(0, -2, 0);
            Roles(player.mirrorPlayer.transform);

            // GameUI carries its own UIGroupManager next to the GameUIManager, separate from the
            // top-level one that switches Home and Game.
            var groups = Add<UIGroupManager>("GameUI", game);
            var ui = ctrl.gameUIManager = groups.gameObject.AddComponent<GameUIManager>();
            ui.eventSystem = es;
            ui.allBgs = new[] { Asset<Sprite>("bg0"), Asset<Sprite>("bg1"), Asset<Sprite>("bg2") };
            ui.bgImg = UI<Image>("Background", ui.transform);

            var hud = UI("HUD", ui.transform);
            ui.scoreTxt = Text("Score", hud, "0");
            ui.starTxt = Text("Stars", hud, "0");

            var pause = UI("PausePanel", ui.transform);
            ui.resumeButtonObj = Button("Resume", pause, "继续", ui, "Resume").gameObject;
            Button("PauseMenu", pause, "主菜单", ui, "MainMenu");

            var over = UI<GameOverUIManager>("GameOverPanel", ui.transform);
            // The game over title grows from zero scale over half a second and then calls
            // FinishTween; both buttons start hidden.
            Tween<TweenScale>("GameOverTitle", over.transform, 0.5f, over, "FinishTween").from = Vector3.zero;
            over.gameOverButtons = new[] {
                Button("GameOverRoles", over.transform, "角色", over, "SelectPlayer", false).gameObject,
                Button("GameOverRestart", over.transform, "重新开始", over, "RestartGame", false).gameObject };
            over.currentScoreTxt = Text("GameOverScore", over.transform, "");
            over.bestScoreTxt = Text("GameOverBest", over.transform, "");
            over.evaluationImg = UI<Image>("Grade", over.transform);
            over.perfectEvaluation = Asset<Sprite>("perfect");
            over.goodEvaluation = Asset<Sprite>("good");
            over.playerTrans = Object("GameOverRole", over.transform).transform;
            Roles(over.playerTrans);
            over.playerJumping = Jumping(over.gameObject, over.playerTrans.gameObject);

            var box = UI<BoxUIManager>("BoxPanel", ui.transform);
            box.boxTrans = UI("Box", box.transform);
            // Lid and bottom move 120 up and 120 down over the same time, but only the lid's end
            // calls ShowPlayer.
            box.upBox = Tween<TweenPos>("BoxLid", box.boxTrans, 0.4f, box, "ShowPlayer");
            box.upBox.to = new Vector3(0, 120, 0);
            box.downBox = Tween<TweenPos>("BoxBottom", box.boxTrans, 0.4f, null, null);
            box.downBox.to = new Vector3(0, -120, 0);
            box.playerTs = Tween<TweenScale>("BoxReward", box.transform, 0.4f, box, "JumpPlayer");
            box.playerTs.from = Vector3.zero;
            Roles(box.playerTs.transform);
            Object("BoxStar", box.playerTs.transform, false);
            // The reward, with its role models and hidden star, starts inactive; its scale tween
            // calls JumpPlayer when it ends.
            box.playerTs.gameObject.SetActive(false);
            box.starNumTs = Tween<TweenScale>("BoxStarNum", box.transform, 0.4f, null, null);
            box.starNumTs.from = Vector3.zero;
            // The star count starts at zero scale so it stays unseen before its tween grows it.
            box.starNumTs.transform.localScale = Vector3.zero;
            box.starNumTs.gameObject.AddComponent<Text>();
            box.playerJumping = Jumping(box.gameObject, box.playerTs.gameObject);
            ui.boxUIManager = box;

            Group(groups, "Game", hud.gameObject);
            Group(groups, "Pause", pause.gameObject);
            Group(groups, "GameOver", over.gameObject);
            Group(groups, "OpenBox", box.gameObject);
        }

        /// <summary>
        /// Adds a disabled PlayerJumping to the panel's object and points it at a separate object
        /// to move, with its starting scale set to one.
        /// </summary>
        static PlayerJumping Jumping(GameObject on, GameObject player)
        {
            var jumping = on.AddComponent<PlayerJumping>();
            jumping.enabled = false;
            jumping.player = player;
            jumping.initPlayerScale = Vector3.one;
            return jumping;
        }

        /// <summary>
        /// Collider and component go on the same new child, so Unity delivers that collider's
        /// trigger events to the component.
        /// </summary>
        static T Trigger<T>(string name, Transform parent, Vector3 position, Vector3 size) where T : Component
        {
            var go = Object(name, parent);
            go.transform.localPosition = position;
            var box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = size;
            return go.AddComponent<T>();
        }

        /// <summary>One tile (its pivot on its top face): a model per tile code, the left and right
        /// spike tiles sharing one model, turned for the right; trees and pickups; the spikes in their
        /// models, turned so that a resting blade lies inside the tile one floor up; the TNT wreck and
        /// the opened chest.</summary>
        static GameObject StepPrefab()
        {
            var step = Add<Step>("Step");
            // The array has 72 entries, and each StepType value cast to int is used as an index
            // into it.
            step.stepModels = new GameObject[72];
            foreach (Step.StepType code in System.Enum.GetValues(typeof(Step.StepType)))
                if (code != Step.StepType.HorizontalSpikeRight)
                    step.stepModels[(int)code] = Object("Model_" + code, step.transform, false);
            // The right spike slot holds the very object made for the left, so changes to one
            // apply to both.
            var spikeModel = step.stepModels[(int)Step.StepType.HorizontalSpikeRight] = step.stepModels[(int)Step.StepType.HorizontalSpikeLeft];
            step.trees = new GameObject[6];
            step.trees[0] = Object("Tree0", step.transform, false);
            step.trees[1] = Object("Tree1", step.transform, false);
            step.trees[2] = Object("Rock", step.transform, false);
            string[] pickups = { "StarItem", "AntidoteItem", "ShieldItem" };
            for (int i = 0; i < 3; i++)
            {
                // Each pickup sits one unit above the tile pivot inside a 0.5-unit trigger cube,
                // takes itemType 10, 11 or 12 in array order, and fills trees slots 3 to 5 after
                // the two trees and the rock.
                var item = Trigger<GetItem>(pickups[i], step.transform, Vector3.up, 0.5f * Vector3.one);
                item.itemType = 10 + i;
                item.gameObject.SetActive(false);
                step.trees[3 + i] = item.gameObject;
            }
            // Only the star pickup bobs, between y 0.9 and y 1.1, around the height of 1 it was
            // placed at.
            var bob = step.trees[3].AddComponent<TweenPos>();
            bob.from = new Vector3(0, 0.9f, 0);
            bob.to = new Vector3(0, 1.1f, 0);
            step.trees[3].GetComponent<GetItem>().pos = bob;
            var blade = new Vector3(0.2f, 0.5f, 0.2f);
            var both = step.stepModels[(int)Step.StepType.HorizontalSpikeBoth].transform;
            // The chained assignment sets the shared spike model and the both-sides model to the
            // same turn, 270 degrees about the vertical axis.
            spikeModel.transform.localEulerAngles = both.localEulerAngles = 270 * Vector3.up;
            // The vertical spike gets a 0.6 cube 0.3 below its model's origin; the other blades
            // use the 0.2 × 0.5 × 0.2 box half a unit up, with SpikeA and SpikeB on two different
            // sides of the both-sides model.
            step.spikes = new[] {
                Trigger<SpikeTrigger>("SpikeUp", step.stepModels[(int)Step.StepType.VerticalSpike].transform, new Vector3(0, -0.3f, 0), 0.6f * Vector3.one).transform,
                Trigger<SpikeTrigger>("Spike", spikeModel.transform, new Vector3(0, 0.5f, -0.8f), blade).transform,
                Trigger<SpikeTrigger>("SpikeA", both, new Vector3(0, 0.5f, -0.6f), blade).transform,
                Trigger<SpikeTrigger>("SpikeB", both, new Vector3(0.6f, 0.5f, 0), blade).transform };
            step.deadTNT = Object("TNTWreck", step.transform, false);
            step.openedBox = Object("OpenedChest", step.transform, false);
            return Prefab(step.gameObject);
        }

        /// <summary>A kinematic body standing on a tile: one unit tall below its pivot.</summary>
        static BoxCollider Body(GameObject go)
        {
            // The kinematic Rigidbody lets the body's collider meet triggers without physics
            // moving it.
            go.AddComponent<Rigidbody>().isKinematic = true;
            var box = go.AddComponent<BoxCollider>();
            box.center = new Vector3(0, -0.5f, 0);
            // With centre -0.5 and height 0.9, the box runs from 0.95 to 0.05 below the pivot.
            box.size = new Vector3(0.6f, 0.9f, 0.6f);
            return box;
        }

        /// <summary>The moving AI: an animal (0) or one of two vehicles (1, 2), a trigger round it.</summary>
        static GameObject BusPrefab()
        {
            var ai = Object("Bus").AddComponent<MovingAI>();
            // The bus body becomes a trigger itself, on top of the kinematic Rigidbody that Body
            // adds.
            Body(ai.gameObject).isTrigger = true;
            ai.displayObjs = new[] { Object("Animal", ai.transform, false), Object("Bus", ai.transform, false), Object("Truck", ai.transform, false) };
            return Prefab(ai.gameObject);
        }
    }
}
