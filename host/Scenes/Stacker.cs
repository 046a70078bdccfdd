/*
 * Builds the Stacker scene when the engine runs the builder registered under "Stacker". It creates
 * the event system, the audio controller, and the three piece prefabs, registered under
 * "Prefabs/<shape>". It then builds the home page, whose level grid comes from the level JSON
 * table, and the game root with its controller, world title, HUD and result panel. Screens are
 * switched through UIGroupManager groups, which the Groups helper adds to an object and fills. The
 * objects are connected only through the fields and persistent listeners set here.
 */
using System.Collections;
using System.Collections.Generic;
using BraroZa;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.Scenes.Build;

namespace Host.Scenes
{
    /// <summary>The Stacker scene: home (menu and level page), the level with its HUD and result
    /// panel, the audio, and the Circle/Square/Triangle piece prefabs under Resources/Prefabs.
    /// A piece of size 100 is 10 units across (its scale is size / 100).</summary>
    public static class Stacker
    {
        /// <summary>
        /// Matches the name Register gives the builder, so loading FirstScene runs BuildScene.
        /// </summary>
        public const string FirstScene = "Stacker";

        public static void Register()
        {
            // Passes BuildScene as a callback rather than calling it, so nothing is built at
            // registration.
            Engine.RegisterScene("Stacker", BuildScene);
        }

        /// <summary>
        /// Adds one UIGroupManager to go and registers each key with its objects through Group, in
        /// argument order. It returns the manager so a button can target it, as the start button
        /// does.
        /// </summary>
        static UIGroupManager Groups(GameObject go, params (string key, GameObject[] objects)[] groups)
        {
            var manager = go.AddComponent<UIGroupManager>();
            foreach (var g in groups) Group(manager, g.key, g.objects);
            return manager;
        }

        static void BuildScene()
        {
            // The event system is kept because the game UI gets it as its eventSystem further
            // down.
            var es = Add<EventSystem>("EventSystem");

            var audio = Add<StackerAudioCtrl>("StackerAudioCtrl");
            // The controller's own object gets one AudioSource, and the looping music plays from a
            // separate child source.
            audio.gameObject.AddComponent<AudioSource>();
            audio.musicAS = Add<AudioSource>("Music", audio.transform);
            audio.musicAS.loop = true;
            Clips(audio);

            // Each prefab is stored under a path such as "Prefabs/Circle", so later code can load
            // a piece by shape name.
            foreach (var shape in new[] { "Circle", "Square", "Triangle" }) Resources.Register("Prefabs/" + shape, PiecePrefab(shape));

            var manager = Add<StackerGameManager>("StackerGameManager");
            var homeRoot = UI("HomeRoot", null, false);
            var gameRoot = Object("GameRoot", null, false);
            // The game manager's groups are "Home", which shows homeRoot, and "Game", which shows
            // gameRoot.
            Groups(manager.gameObject, ("Home", new[] { homeRoot.gameObject }), ("Game", new[] { gameRoot }));

            // Home: the menu page and the level page.
            var menu = homeRoot.gameObject.AddComponent<StackerMenuUIManager>();
            var menuPanel = UI("MenuPanel", homeRoot);
            var levelPanel = UI("LevelPanel", homeRoot);
            // homeRoot's groups are "Menu" and "Level", and the start button sends
            // "ShowUIGroup:Level" to this manager.
            var homeGroups = Groups(homeRoot.gameObject, ("Menu", new[] { menuPanel.gameObject }), ("Level", new[] { levelPanel.gameObject }));
            Text("MenuTitle", menuPanel, "叠叠乐");
            // The menu triangle rocks from -15 to 15 degrees about z in 0.4 s and is left disabled
            // here.
            menu.triangleTween = UI<TweenRot>("Triangle", menuPanel);
            menu.triangleTween.gameObject.AddComponent<Image>();
            menu.triangleTween.from = new Vector3(0, 0, -15);
            menu.triangleTween.to = new Vector3(0, 0, 15);
            menu.triangleTween.duration = 0.4f;
            menu.triangleTween.enabled = false;
            Button("StartButton", menuPanel, "开始游戏", homeGroups, "ShowUIGroup:Level");

            var levelList = UI<StackerLevelUIManager>("LevelList", levelPanel);
            // Points the level list at homeRoot, the object that holds the Menu/Level group
            // manager.
            levelList.groupUIManager = homeRoot.gameObject;
            levelList.normalSprite = Asset<Sprite>("normalMode");
            levelList.randomSprite = Asset<Sprite>("randomMode");
            levelList.normalStr = "普通模式";
            levelList.randomStr = "随机模式";
            levelList.normalColor = new Color(0.2f, 0.4f, 0.8f, 1);
            levelList.randomColor = new Color(0.8f, 0.4f, 0.2f, 1);
            var table = SGTool.jsonDecode(SGResourceCache.getInstance.readToStringChinese("Json/json_StackerLevel")) as Hashtable;
            // One level button per top-level entry in the table; the keys themselves are not read
            // here.
            for (int i = 1; i <= table.Count; i++)
            {
                var button = Button("Level" + i, levelList.transform, "", null, null);
                // Lays the buttons out in rows of four, 2 units apart. For example, i = 6 gives
                // index 5, which is column 1 and row 1, so the button sits at (-1, -1, 0), while i
                // = 1 sits at (-3, 1, 0).
                button.transform.localPosition = new Vector3(-3 + 2 * ((i - 1) % 4), 1 - 2 * ((i - 1) / 4), 0);
                var item = button.gameObject.AddComponent<StackerLevelItem>();
                // A click calls SelectLevel on this button's own StackerLevelItem.
                button.onClick.AddPersistentListener(item, "SelectLevel");
                item.levelBtn = button;
                item.levelImg = button.image;
                item.levelNameTxt = button.GetComponentInChildren<Text>(true);
                item.textOutLine = item.levelNameTxt.gameObject.AddComponent<Outline>();
                item.normalColor = levelList.normalColor;
                item.randomColor = levelList.randomColor;
                // Grey is the disabled colour, next to the list's normal and random colours copied
                // just above.
                item.disableColor = new Color(0.5f, 0.5f, 0.5f, 1);
                item.normalSprite = Asset<Sprite>("levelNormal");
                item.randomSprite = Asset<Sprite>("levelRandom");
                item.tp = button.gameObject.AddComponent<TweenPos>();
                item.tp.enabled = false;
            }
            // The last child of the list is the mode button, not a level.
            levelList.selectModeBtn = Button("ModeButton", levelList.transform, "", levelList, "ChangeMode");
            levelList.selectModeTxt = levelList.selectModeBtn.GetComponentInChildren<Text>(true);
            levelList.outline = levelList.selectModeTxt.gameObject.AddComponent<Outline>();

            // The level: the controller, the title in the world, the HUD and the result panel.
            var ctrl = gameRoot.AddComponent<StackerGameCtrl>();
            // The level data sits on gameRoot next to the controller that reads it.
            ctrl.dataManager = gameRoot.AddComponent<StackerData>();
            ctrl.audioCtrl = audio;
            var title = Add<TextMesh>("Title", gameRoot.transform);
            // The title is a world-space TextMesh 14 units above the origin, not a UI element.
            title.transform.position = new Vector3(0, 14, 0);

            var ui = UI<StackerUICtrl>("GameUI", gameRoot.transform);
            ctrl.uiCtrl = ui;
            ui.titleTxt = title;
            ui.eventSystem = es;
            ui.circleSize = 0.6f;
            ui.squareSize = 0.6f;
            ui.triangleSize = 0.5f;
            ui.otherSize = 0.8f;
            var hud = UI("HUD", ui.transform);
            var result = UI<StackerResultManager>("ResultPanel", ui.transform, false);
            // The game UI switches between "Game" (the HUD) and "GameResult" (the result panel).
            Groups(ui.gameObject, ("Game", new[] { hud.gameObject }), ("GameResult", new[] { result.gameObject }));

            ui.levelNameTxt = Text("LevelNumber", hud, "");
            ui.clockTp = UI<TweenPos>("Clock", hud);
            // The clock slides from y = 500 to y = 300 in 0.3 s once it is enabled.
            ui.clockTp.from = new Vector3(0, 500, 0);
            ui.clockTp.to = new Vector3(0, 300, 0);
            ui.clockTp.duration = 0.3f;
            ui.clockTp.enabled = false;
            ui.clockRT = UI("ClockHand", ui.clockTp.transform);
            var slots = new List<StackerUI>();
            // The three preview slots are stored in order, so stackersUI[0] is Next1.
            for (int i = 1; i <= 3; i++)
            {
                var slot = UI<StackerUI>("Next" + i, hud);
                slot.img = UI<Image>("Next" + i + "Image", slot.transform);
                slot.sizeTxt = Text("Next" + i + "Size", slot.transform, "");
                slots.Add(slot);
            }
            ui.stackersUI = slots.ToArray();

            // The result panel grows from zero scale over 0.3 s; only the start scale is set here.
            result.tweenScale = result.gameObject.AddComponent<TweenScale>();
            result.tweenScale.from = Vector3.zero;
            result.tweenScale.duration = 0.3f;
            result.tweenScale.enabled = false;
            result.bgImg = result.gameObject.AddComponent<Image>();
            result.titleImg = UI<Image>("ResultTitle", result.transform);
            result.contentTxt = Text("ResultContent", result.transform, "");
            // Confirm calls ConfirmBtn on the result manager, and its label text is kept for later
            // changes.
            result.confirmBtn = Button("Confirm", result.transform, "", result, "ConfirmBtn");
            result.buttonTxt = result.confirmBtn.GetComponentInChildren<Text>(true);
            result.winSprite = Asset<Sprite>("winBg");
            result.loseSprite = Asset<Sprite>("loseBg");
            result.randomTitle = Asset<Sprite>("randomTitle");
            result.winTitle = Asset<Sprite>("winTitle");
            result.loseTitle = Asset<Sprite>("loseTitle");
            result.passTitle = Asset<Sprite>("passTitle");
        }

        /// <summary>A piece: its shape script, face renderer (faces[0] = no face, 1 and 2 blink, 3
        /// moving), a kinematic body that the drop sets free, and a collider 10 units across.</summary>
        static GameObject PiecePrefab(string shape)
        {
            var go = Object(shape);
            // global:: is needed because this static class is also called Stacker, so the bare
            // name would resolve to it.
            global::Stacker stacker;
            if (shape == "Circle")
            {
                stacker = go.AddComponent<Circle>();
                // A radius of 5 gives the 10-unit width that matches scale = size / 100.
                go.AddComponent<CircleCollider2D>().radius = 5f;
            }
            else if (shape == "Square")
            {
                stacker = go.AddComponent<Square>();
                go.AddComponent<BoxCollider2D>().size = new Vector2(10f, 10f);
            }
            else
            {
                // A right triangle with the right angle at the pivot and legs along +x and -y.
                stacker = go.AddComponent<Triangle>();
                go.AddComponent<PolygonCollider2D>().points = new[] { Vector2.zero, new Vector2(10f, 0f), new Vector2(0f, -10f) };
            }
            stacker.stackerRenderer = go.AddComponent<SpriteRenderer>();
            stacker.faces = new[] { Asset<Sprite>(shape + "_noFace"), Asset<Sprite>(shape + "_eyesOpen"), Asset<Sprite>(shape + "_eyesShut"), Asset<Sprite>(shape + "_moving") };
            // New pieces start with eyes open (faces[1]).
            stacker.stackerRenderer.sprite = stacker.faces[1];
            go.AddComponent<Rigidbody2D>().isKinematic = true;
            // The blink script gets the shape script, which holds the renderer and faces it uses.
            go.AddComponent<StackerBlinkEyes>().stacker = stacker;
            return Prefab(go);
        }
    }
}
