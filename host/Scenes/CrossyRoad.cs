/*
 * Builds the CrossyRoad scene in code. Register links the scene name to BuildScene. BuildScene
 * creates the shared managers (event system, cameras, audio, effects, and a GameManager holding
 * role, avatar, rank and coin data) and two roots, Home and Game. The GameManager's UIGroupManager
 * switches between these roots, and both groups include the player header. BuildMenu and BuildGame
 * then fill each root with panels that mostly start inactive, each with its own UIGroupManager
 * whose keys name what is shown. Buttons and Select events are wired by method name, with an
 * optional ":argument". Prefabs are built as ordinary objects and then turned into assets with
 * Prefab.
 */
using BraroZa;
using CrossyRoad;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.Scenes.Build;

namespace Host.Scenes
{
    /// <summary>The CrossyRoad scene: one scene holding the menu ("Home") and the round ("Game"),
    /// switched by the GameManager's UI groups, with the prefabs (message box, skin and box rows,
    /// lanes, trees, vehicles, effects) and the inspector wiring of the buttons and events.</summary>
    public static class CrossyRoad
    {
        /// <summary>
        /// Runner finds this class through a field named FirstScene, so the field must keep that
        /// name; its value is the scene name Register registers.
        /// </summary>
        public const string FirstScene = "CrossyRoad";

        /// <summary>
        /// Runner calls this by reflection with no target and no arguments, so it must stay public,
        /// static and parameterless.
        /// </summary>
        public static void Register()
        {
            Engine.RegisterScene(FirstScene, BuildScene);
        }

        /// <summary>An EventTrigger entry for Select, wired in the inspector to target.method.</summary>
        static void OnSelect(GameObject go, Object target, string method)
        {
            // The entry fires on the Select event. An existing EventTrigger is reused, so calling
            // this again adds another entry to the same trigger instead of a second component.
            var entry = new EventTrigger.Entry { eventID = EventTriggerType.Select };
            entry.callback.AddPersistentListener(target, method);
            (go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>()).triggers.Add(entry);
        }

        static void BuildScene()
        {
            var es = Add<EventSystem>("EventSystem");
            // The effect manager follows the UI camera, and the separate effect camera sits at z
            // -10.
            var uiCamera = Add<Camera>("UICamera");
            var effectCamera = Add<Camera>("EffectCamera");
            effectCamera.transform.localPosition = new Vector3(0, 0, -10);

            var audio = Add<AudioManager>("AudioManager");
            // The manager gets one AudioSource of its own plus a child Music source that loops;
            // Clips then fills each public AudioClip field with a blank clip named after that
            // field.
            audio.gameObject.AddComponent<AudioSource>();
            audio.musicAS = Add<AudioSource>("Music", audio.transform);
            audio.musicAS.loop = true;
            Clips(audio);

            var effects = Add<EffectManager>("EffectManager");
            effects.followCamera = uiCamera;
            effects.effectCamera = effectCamera;
            // Each key becomes an effect prefab with a one-second particle system and an
            // EffectItem, listed under that key.
            foreach (var key in new[] { "StarEffect", "Success1", "Success2", "Success3", "Success4", "Success5" })
            {
                var fx = Object(key);
                fx.AddComponent<ParticleSystem>().duration = 1f;
                fx.AddComponent<EffectItem>();
                effects.effects.Add(new EffectManager.Effect { key = key, prefab = Prefab(fx) });
            }

            var gm = Add<GameManager>("GameManager");
            var roles = new[] { "小鸡", "小熊猫", "小牛", "小猪", "小狐狸", "机器人" };
            var qualities = new[] { 1, 1, 2, 3, 4, -1 };
            for (int i = 0; i < roles.Length; i++)
                gm.roleDataList.Add(new RoleData { id = "s0" + (i + 1), name = roles[i], quality = qualities[i], modelIndex = i, headSprite = Asset<Sprite>("role" + i) });
            var heads = new[] { "小鸡头像", "熊猫头像", "牛头像", "猪头像", "狐狸头像", "青蛙头像", "兔子头像" };
            for (int i = 0; i < heads.Length; i++)
                gm.headPicDataList.Add(new HeadPictureData { id = "h00" + (i + 1), name = heads[i], headSprite = Asset<Sprite>("head" + i), outCircleColor = Color.white, insideCircleColor = new Color(0.2f * i % 1, 0.5f, 0.8f, 1) });
            // Sprites gives four blank sprites, rank1 to rank4, which pair by index with the four
            // background colours below.
            gm.rankSprites = Sprites("rank");
            gm.rankBgColor = new[] { Color.white, Color.red, Color.black, Color.clear };
            gm.qulityCoins = Sprites("coin");
            gm.messageBox = MessageBoxPrefab();
            // Both groups list the header, so it stays visible whichever root is shown.
            var gmGroups = gm.gameObject.AddComponent<UIGroupManager>();

            var header = PlayerHeader();
            var home = UI("Home");
            // Unlike Home, the Game root is a plain object without a RectTransform.
            var game = Object("Game");
            Group(gmGroups, "Home", home.gameObject, header.gameObject);
            Group(gmGroups, "Game", game, header.gameObject);

            Add<AndroidSDKManager>("AndroidSDKManager");

            BuildMenu(home, es, gm);
            BuildGame(game.transform, es, uiCamera);
        }

        static GameObject MessageBoxPrefab()
        {
            var root = UI("MessageBox");
            // The whole box is turned into a prefab at the end, so the Sure and Cancel listeners
            // point at the MessageBox component inside that prefab.
            var mb = root.gameObject.AddComponent<MessageBox>();
            var panel = UI("MessageBoxPanel", root);
            mb.boxTs = panel.gameObject.AddComponent<TweenScale>();
            mb.boxTs.from = Vector3.zero;
            mb.boxTs.duration = 0.2f;
            mb.introTxt = Text("MessageBoxText", panel, "");
            mb.sureObject = Button("MessageBoxSure", panel, "确定", mb, "Sure").gameObject;
            mb.cancelObject = Button("MessageBoxCancel", panel, "取消", mb, "Cancel").gameObject;
            return Prefab(root.gameObject);
        }

        static PlayerDataUI PlayerHeader()
        {
            // The header sits at the top level, outside Home and Game, and is shown by both
            // GameManager groups.
            var header = UI<PlayerDataUI>("PlayerData");
            header.nameTxt = Text("PlayerName", header.transform, "");
            header.levelTxt = Text("PlayerLevel", header.transform, "");
            header.coinTxt = Text("PlayerCoin", header.transform, "");
            header.insideCircle = UI<Image>("HeadCircle", header.transform);
            header.headImg = UI<Image>("HeadImage", header.transform);
            return header;
        }

        /// <summary>A tile for a role, an avatar or a draw reward; its button and Select entry go to the tile.</summary>
        static SkinItemUI SkinItem(string name, Transform parent)
        {
            // The tile's click and Select entries both go to the tile itself. The New and Lock
            // marks start hidden, and the 90° turn about Y stays disabled until something enables
            // it.
            var item = UI<SkinItemUI>(name, parent);
            item.button = item.gameObject.AddComponent<Button>();
            item.bgImg = item.gameObject.AddComponent<Image>();
            item.button.targetGraphic = item.bgImg;
            item.button.onClick.AddPersistentListener(item, "Click");
            OnSelect(item.gameObject, item, "OnSelectedGameObject");
            item.headPicImg = UI<Image>("HeadPic", item.transform);
            item.nameTxt = Text("Name", item.transform, "");
            item.newObj = UI("New", item.transform, false).gameObject;
            item.lockObj = UI("Lock", item.transform, false).gameObject;
            item.lockImg = UI<Image>("LockImage", item.lockObj.transform);
            item.priceTxt = Text("Price", item.lockObj.transform, "");
            item.priceOutline = item.priceTxt.gameObject.AddComponent<Outline>();
            item.normalBgSp = Asset<Sprite>("itemBg");
            item.selectBgSp = Asset<Sprite>("itemBgSelected");
            item.tr = item.gameObject.AddComponent<TweenRot>();
            item.tr.to = new Vector3(0, 90, 0);
            item.tr.duration = 0.3f;
            item.tr.enabled = false;
            return item;
        }

        static GameObject SkinGroupPrefab(string name)
        {
            var group = UI<SkinGroupUI>(name);
            // The skin and avatar lists both use this builder, so each group row holds six tiles.
            group.ssUI = new SkinItemUI[6];
            for (int i = 0; i < 6; i++) group.ssUI[i] = SkinItem("Item" + (i + 1), group.transform);
            return Prefab(group.gameObject);
        }

        static GameObject BoxGroupPrefab()
        {
            var group = UI<BoxGroupUI>("BoxGroup");
            // Each row of boxes holds five boxes; like the tiles, each box gets both a click
            // listener and a Select entry.
            group.boxUI = new BoxUI[5];
            for (int i = 0; i < 5; i++)
            {
                var box = UI<BoxUI>("Box" + (i + 1), group.transform);
                box.numberTxt = Text("BoxNumber", box.transform, "");
                box.gameObject.AddComponent<Image>();
                box.gameObject.AddComponent<Button>().onClick.AddPersistentListener(box, "Click");
                OnSelect(box.gameObject, box, "OnSelectedGameObject");
                group.boxUI[i] = box;
            }
            return Prefab(group.gameObject);
        }

        /// <summary>The box-opening panel: the box shakes, then opens by itself or on Space.</summary>
        static LuckyDrawUIManager LuckyDraw(string name, Transform parent)
        {
            // The panel starts inactive. Both tweens in openBoxTm, the lid rising to y 200 and the
            // light growing from zero, start disabled.
            var draw = UI<LuckyDrawUIManager>(name, parent, false);
            var box = UI("BoxHolder", draw.transform);
            draw.boxTrans = UI("Box", box);
            draw.downBoxTrans = UI("BoxBottom", box);
            draw.decorationTrans = UI("Decoration", draw.boxTrans);
            var lid = UI("Lid", draw.boxTrans).gameObject.AddComponent<TweenPos>();
            lid.to = new Vector3(0, 200, 0);
            lid.duration = 0.3f;
            lid.enabled = false;
            draw.lightImg = UI<Image>("Light", draw.transform);
            var glow = draw.lightImg.gameObject.AddComponent<TweenScale>();
            glow.from = Vector3.zero;
            glow.duration = 0.3f;
            glow.enabled = false;
            draw.openBoxTm = new TweenMain[] { lid, glow };
            draw.skinItems = new[] { SkinItem("Reward", draw.transform) };
            return draw;
        }

        static void BuildMenu(RectTransform home, EventSystem es, GameManager gm)
        {
            var menu = UI<MenuUIManager>("Menu", home);
            menu.eventSystem = es;
            // The menu has its own group manager, separate from the GameManager's; its keys are
            // added near the end of this method.
            var groups = menu.gameObject.AddComponent<UIGroupManager>();

            var main = UI("MainMenu", menu.transform, false);
            // "LoadLevel:Game" wires the LoadLevel method with the argument "Game", following the
            // "Method:argument" form of Build.Button.
            Button("StartButton", main, "开始游戏", gm, "LoadLevel:Game");
            Button("SkinButton", main, "角色", menu, "LoadSkin");
            Button("HeadButton", main, "头像", menu, "LoadHead");
            Button("ShopButton", main, "金币商店", menu, "LoadShop");
            Button("SelectLevelButton", main, "选择游戏", menu, "LoadSelectLevel");
            menu.luckyBoxesObj = Button("LuckyBoxesButton", main, "幸运宝箱", menu, "LoadLuckyBoxes").gameObject;

            var nick = UI<NicknameUIManager>("Nickname", menu.transform, false);
            nick.menuUIManager = menu;
            nick.randomNameObj = Button("RandomNameButton", nick.transform, "随机", nick, "RandomName:false").gameObject;
            nick.shakeTrans = nick.randomNameObj.transform;
            nick.nicknameTxt = Text("NicknameText", nick.transform, "");
            Button("NicknameConfirm", nick.transform, "确定", nick, "Confirm");

            var skin = UI<SkinUIManager>("Skin", menu.transform, false);
            skin.gameObject.AddComponent<BackButton>();
            skin.playerModels = new GameObject[6];
            // Six models, one for each of the six roles.
            for (int i = 0; i < 6; i++) skin.playerModels[i] = Object("SkinModel" + i, skin.transform, false);
            skin.rankImg = UI<Image>("SkinRank", skin.transform);
            skin.rankBgImg = UI<Image>("SkinRankBg", skin.transform);
            skin.nameTxt = Text("SkinPlayerName", skin.transform, "");
            skin.levelTxt = Text("SkinLevel", skin.transform, "");
            skin.skinNumTxt = Text("SkinCount", skin.transform, "");
            skin.upArrowObj = UI("SkinUp", skin.transform).gameObject;
            skin.downArrowObj = UI("SkinDown", skin.transform).gameObject;
            skin.scrollRect = UI<ScrollRect>("SkinScroll", skin.transform);
            skin.scrollRect.content = UI("SkinContent", skin.scrollRect.transform);
            skin.groupPrefab = SkinGroupPrefab("SkinGroup");

            var head = UI<HeadUIManager>("Head", menu.transform, false);
            head.gameObject.AddComponent<BackButton>();
            head.outCircle = UI<Image>("HeadOutCircle", head.transform);
            head.insideCircle = UI<Image>("HeadInsideCircle", head.transform);
            head.headImg = UI<Image>("HeadPicture", head.transform);
            head.notGetObj = Text("HeadNotGet", head.transform, "未获得").gameObject;
            head.rankImg = UI<Image>("HeadRank", head.transform);
            head.rankBgImg = UI<Image>("HeadRankBg", head.transform);
            head.nameTxt = Text("HeadPlayerName", head.transform, "");
            head.levelTxt = Text("HeadLevel", head.transform, "");
            head.headNumTxt = Text("HeadCount", head.transform, "");
            head.upArrowObj = UI("HeadUp", head.transform).gameObject;
            head.downArrowObj = UI("HeadDown", head.transform).gameObject;
            head.scrollRect = UI<ScrollRect>("HeadScroll", head.transform);
            head.scrollRect.content = UI("HeadContent", head.scrollRect.transform);
            head.headGroupPrefab = SkinGroupPrefab("HeadGroup");

            var shop = UI<ShopUIManager>("Shop", menu.transform, false);
            // Each pack is a (toolId, count, price) tuple, e.g. TOOL2 gives 6 for 600. Buy:i
            // passes the same index i used for the shopItems slot.
            var packs = new[] { ("TOOL1", 200, 2), ("TOOL2", 600, 6), ("TOOL3", 1200, 10) };
            shop.shopItems = new ShopItem[packs.Length];
            for (int i = 0; i < packs.Length; i++)
            {
                var item = Button("ShopItem" + (i + 1), shop.transform, "购买", shop, "Buy:" + i).gameObject.AddComponent<ShopItem>();
                (item.toolId, item.count, item.price) = packs[i];
                item.countTxt = Text("ShopCount" + (i + 1), item.transform, "");
                item.priceTxt = Text("ShopPrice" + (i + 1), item.transform, "");
                shop.shopItems[i] = item;
            }
            // There are two back objects: the Shop group shows the panel with ShopBack and the
            // ShopFromGame group shows it with ShopFromGameBack.
            var shopBack = UI<BackButton>("ShopBack", menu.transform, false);
            var shopFromGameBack = UI<ShopBackButton>("ShopFromGameBack", menu.transform, false);

            var boxes = UI<LuckyBoxesUIManager>("LuckyBoxes", menu.transform, false);
            boxes.gameObject.AddComponent<BackButton>();
            boxes.scrollRect = UI<ScrollRect>("BoxScroll", boxes.transform);
            boxes.scrollRect.content = UI("BoxContent", boxes.scrollRect.transform);
            boxes.boxGroupPrefab = BoxGroupPrefab();
            boxes.upArrowObj = UI("BoxUp", boxes.transform).gameObject;
            boxes.downArrowObj = UI("BoxDown", boxes.transform).gameObject;
            boxes.upBarObj = UI("BoxUpBar", boxes.transform).gameObject;
            var draw = LuckyDraw("MenuLuckyDraw", menu.transform);
            boxes.luckDrawObj = draw.gameObject;

            // The level-select panel is itself a BackButton object.
            var selectLevel = UI<BackButton>("SelectLevel", menu.transform, false);
            Button("SelectLevelPlay", selectLevel.transform, "过马路", gm, "LoadLevel:Game");

            Group(groups, "MainMenu", main.gameObject);
            Group(groups, "Nickname", nick.gameObject);
            Group(groups, "Skin", skin.gameObject);
            Group(groups, "Head", head.gameObject);
            Group(groups, "Shop", shop.gameObject, shopBack.gameObject);
            Group(groups, "ShopFromGame", shop.gameObject, shopFromGameBack.gameObject);
            Group(groups, "LuckyBoxes", boxes.gameObject);
            Group(groups, "SelectLevel", selectLevel.gameObject);
            Group(groups, "LuckyDraw", draw.gameObject);

            var scenery = Add<MenuAnimation>("MenuScenery", home);
            scenery.bullTr = Object("Bull", scenery.transform).transform;
            Object("BullModel", scenery.bullTr);
            scenery.pandaTr = Object("Panda", scenery.transform).transform;
            // Five jump points along x from -2 to 2, all at height 0.5.
            scenery.jumpPos = new[] { new Vector3(-2, 0.5f, 0), new Vector3(-1, 0.5f, 0), new Vector3(0, 0.5f, 0), new Vector3(1, 0.5f, 0), new Vector3(2, 0.5f, 0) };
            scenery.train = Object("MenuTrain", scenery.transform).transform;
            scenery.trainLight = Add<Light>("MenuTrainLight", scenery.transform);
            scenery.trainLight.enabled = false;
            for (int i = 0; i < 2; i++)
            {
                var cloud = Add<Cloud>("Cloud" + (i + 1), home);
                // The two clouds start at x -10 and x 2 and move at speeds 1 and 2.
                cloud.transform.localPosition = new Vector3(-10 + 12 * i, 6, 10);
                cloud.leftBorder = -20;
                cloud.rightBorder = 20;
                cloud.minPosY = 5;
                cloud.maxPosY = 8;
                cloud.minScale = 0.8f;
                cloud.maxScale = 1.5f;
                cloud.moveSpeed = 1f + i;
            }
        }

        static GameObject[] Models(Transform parent, params string[] names)
        {
            var models = new GameObject[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                // Each model starts inactive and gets a child named Mesh carrying a MeshRenderer.
                models[i] = Object(names[i], parent, false);
                Add<MeshRenderer>("Mesh", models[i].transform);
            }
            return models;
        }

        static Vector3[] Repeat(Vector3 v, int count)
        {
            var a = new Vector3[count];
            for (int i = 0; i < count; i++) a[i] = v;
            return a;
        }

        static void BuildRoadsManager(RoadsManager roads)
        {
            var road = Add<Road>("Road");
            road.roadModels = Models(road.transform, "Grass", "Asphalt", "Water", "Railway");
            // The Grass model also gets a MeshRenderer on itself, besides the one on its Mesh
            // child.
            road.roadModels[0].AddComponent<MeshRenderer>();
            road.grassMat = new[] { Asset<Material>("grassLight"), Asset<Material>("grassDark") };
            road.roadMark = Object("RoadMark", road.roadModels[1].transform, false);
            road.trainLight = Add<Light>("TrainLight", road.roadModels[3].transform);
            road.trainLight.enabled = false;
            roads.roadPrefab = Prefab(road.gameObject);

            var tree = Add<global::CrossyRoad.Obstacle>("Tree");
            tree.modelObjs = Models(tree.transform, "Tree0", "Tree1", "Tree2", "Stone");
            roads.obstaclePrefab = Prefab(tree.gameObject);

            var vehicle = Add<Vehicle>("Vehicle");
            // The layer is set before Prefab, so the vehicle prefab carries it.
            vehicle.gameObject.layer = 12;
            vehicle.gameObject.AddComponent<BoxCollider>();
            vehicle.modelObjs = Models(vehicle.transform, "Car0", "Car1", "Car2", "Car3", "Car4", "TrainModel", "Log");
            vehicle.modelColCenter = Repeat(new Vector3(0, 0.5f, 0), 6);
            // The six collider centres and sizes pair by index with Car0 to Car4 and TrainModel,
            // e.g. the train's box is 12 long.
            vehicle.modelColSize = new[] { new Vector3(0.8f, 0.8f, 1.2f), new Vector3(0.8f, 0.8f, 1.4f), new Vector3(0.8f, 0.9f, 1.6f), new Vector3(0.8f, 1f, 2f), new Vector3(0.8f, 1f, 2.4f), new Vector3(0.9f, 1.2f, 12f) };
            roads.vehiclePrefab = Prefab(vehicle.gameObject);

            roads.roadParent = Object("Roads", roads.transform).transform;
            roads.obstacleParent = Object("Obstacles", roads.transform).transform;
            roads.vehicleParent = Object("Vehicles", roads.transform).transform;
            // Nine tree positions, from z -4 to 4.
            for (int z = -4; z <= 4; z++) roads.plantTreePos.Add(z);
        }

        static global::CrossyRoad.Player BuildPlayer(Transform game, Transform hud)
        {
            var player = Add<global::CrossyRoad.Player>("Player", game);
            // The player stands at y 0.5, with a box collider and a rigidbody that has gravity
            // turned off.
            player.transform.localPosition = new Vector3(0, 0.5f, 0);
            var body = player.gameObject.AddComponent<Rigidbody>();
            body.useGravity = false;
            player.gameObject.AddComponent<BoxCollider>();
            // The camera target is a sibling under Game, not a child of the player; the main
            // camera follows it.
            player.camTarget = Object("CamTarget", game).transform;
            player.camTarget.localPosition = new Vector3(0, 0.5f, 0);
            player.woodStandPoint = Object("WoodStandPoint").transform;
            player.modelObjs = Models(player.transform, "Chick", "Panda", "Bull", "Pig", "Fox", "Robot");
            player.deadAudios = new AudioClip[6];
            for (int i = 0; i < 6; i++) player.deadAudios[i] = Asset<AudioClip>("dead" + i);
            player.modelColCenter = Repeat(Vector3.zero, 6);
            player.modelColSize = Repeat(new Vector3(0.6f, 0.6f, 0.6f), 6);
            var burst = Object("WaterBurst");
            burst.AddComponent<ParticleSystem>();
            burst.AddComponent<AutoDestroyEffect>();
            player.waterBurst = Prefab(burst);
            // The shield-buff icon sits in the HUD and is hidden at first. The shield's trigger
            // collider and ShieldTrigger share that same icon object.
            player.shieldBuffObj = UI("ShieldBuff", hud, false).gameObject;
            player.shield = Object("Shield", player.transform, false);
            player.shield.AddComponent<BoxCollider>().isTrigger = true;
            player.shield.AddComponent<ShieldTrigger>().shieldBuffObj = player.shieldBuffObj;
            // The distance counter also sits in the HUD and starts as "000".
            player.distance = Text("Distance", hud, "000");
            return player;
        }

        static void BuildGame(Transform game, EventSystem es, Camera uiCamera)
        {
            var ctrl = Add<GameCtrl>("GameCtrl", game);
            ctrl.roadsManager = Add<RoadsManager>("RoadsManager", game);
            BuildRoadsManager(ctrl.roadsManager);
            ctrl.startObj = Object("StartSign", game);

            var ui = UI<GameUIManager>("GameUI", game);
            var groups = ui.gameObject.AddComponent<UIGroupManager>();
            // The HUD is created before the player, because BuildPlayer places the shield icon and
            // distance text in it.
            var hud = UI("HUD", ui.transform);
            ctrl.player = BuildPlayer(game, hud);
            ctrl.uiManager = ui;
            // The UFO starts inactive and is given the player to track.
            ctrl.ufo = Add<UFO>("UFO", game, false);
            ctrl.ufo.player = ctrl.player;
            ctrl.ufo.spinTr = Object("UFOSpin", ctrl.ufo.transform).transform;

            var camera = Add<Camera>("Main Camera");
            camera.tag = "MainCamera";
            // Tagged MainCamera, this camera follows the player's camera target from distance 6
            // and height 8 at a 70° angle.
            var follow = camera.gameObject.AddComponent<UnityStandardAssets.Utility.SmoothFollow>();
            follow.target = ctrl.player.camTarget;
            follow.Distance = 6f;
            follow.Height = 8f;
            follow.CameraAngle = 70f;
            ui.UICamera = uiCamera;
            ui.mainCamera = camera;
            ui.eventSystem = es;

            var startBuy = UI<StartBuyManager>("StartBuy", ui.transform, false);
            startBuy.buy1 = Button("BuyShield", startBuy.transform, "护盾", startBuy, "BuyShield");
            startBuy.buy2 = Button("BuyDoubleEXP", startBuy.transform, "双倍经验", startBuy, "BuyDoubleEXP");
            // The target graphic is the Image that Build.Button added to the button itself.
            startBuy.buy1.targetGraphic = startBuy.buy1.GetComponent<Image>();
            startBuy.buy2.targetGraphic = startBuy.buy2.GetComponent<Image>();
            startBuy.shieldPrice = Text("ShieldPrice", startBuy.buy1.transform, "");
            startBuy.doubleEXPPrice = Text("DoubleEXPPrice", startBuy.buy2.transform, "");
            startBuy.shieldImg = UI<Image>("ShieldImage", startBuy.buy1.transform);
            startBuy.doubleEXPImg = UI<Image>("DoubleEXPImage", startBuy.buy2.transform);
            startBuy.freeBtnBg = Asset<Sprite>("freeButton");
            startBuy.buyBtnBg = Asset<Sprite>("buyButton");
            startBuy.lock1 = UI("ShieldLock", startBuy.buy1.transform).gameObject;
            startBuy.lock2 = UI("DoubleEXPLock", startBuy.buy2.transform).gameObject;
            startBuy.free1 = Text("ShieldFree", startBuy.buy1.transform, "首次免费").gameObject;
            startBuy.free2 = Text("DoubleEXPFree", startBuy.buy2.transform, "首次免费").gameObject;
            // This is the same object as the player's shield icon, so showing it from either place
            // shows the same icon.
            startBuy.shieldBuff = ctrl.player.shieldBuffObj;
            startBuy.doubleEXPBuff = UI("DoubleEXPBuff", hud, false).gameObject;
            Button("StartGameButton", startBuy.transform, "开始", startBuy, "StartGame");

            var pause = UI("Pause", ui.transform, false);
            Text("PauseText", pause, "暂停");
            // The hint belongs to the game UI's "Game" group, which is separate from the
            // GameManager group with the same key.
            var tip = Text("GameTip", ui.transform, "空格跳跃，方向键移动，Esc暂停");

            var revive = UI<ResurgenceManager>("Resurgence", ui.transform, false);
            revive.firstSelected = Button("ReviveButton", revive.transform, "复活", revive, "BuyResurgence").gameObject;
            revive.priceTxt = Text("RevivePrice", revive.transform, "");
            // Giving up goes straight to the game controller's GameOver method.
            Button("GiveUpButton", revive.transform, "放弃", ctrl, "GameOver");

            var packet = UI<RedPacketUIManager>("RedPacket", ui.transform, false);
            var holder = UI("PacketHolder", packet.transform);
            packet.boxTrans = UI("Packet", holder);
            packet.downBoxTrans = UI("PacketBottom", holder);
            packet.decorationTrans = UI("PacketDecoration", packet.boxTrans);
            packet.packageImg = packet.boxTrans.gameObject.AddComponent<Image>();
            packet.normalSp = Asset<Sprite>("packet");
            packet.openSp = Asset<Sprite>("packetOpen");
            packet.boxStateTxt = Text("PacketState", packet.transform, "");
            packet.lightImg = UI<Image>("PacketLight", packet.transform);
            var rise = UI("PacketRewardHolder", packet.transform).gameObject.AddComponent<TweenPos>();
            rise.to = new Vector3(0, 100, 0);
            rise.duration = 0.3f;
            rise.enabled = false;
            packet.openBoxTm = new TweenMain[] { rise };
            // The reward tile sits under the rising holder, so it moves with that tween.
            packet.skinItem = SkinItem("PacketReward", rise.transform);
            ui.redPacketObj = packet.gameObject;

            var balance = UI<GameBalanceUIManager>("GameBalance", ui.transform, false);
            balance.levelTxt = Text("ResultLevel", balance.transform, "");
            balance.scoreTxt = Text("ResultScore", balance.transform, "");
            balance.experienceImg = UI<Image>("ExperienceBar", balance.transform);
            balance.replayBtnObj = Button("ReplayButton", balance.transform, "再来一次", balance, "RestartGame").gameObject;
            Button("ResultSelectLevel", balance.transform, "选择游戏", balance, "SelectLevel");
            Button("ResultMainMenu", balance.transform, "主菜单", balance, "BackToMainMenu");
            // The stars' pop-in animation calls FinishStarAnim with each star as it ends.
            for (int i = 0; i < 3; i++)
            {
                // The three stars are starL, starM and starR, and they pop in at delays of 0, 0.2
                // and 0.4 s.
                var star = UI("star" + "LMR"[i], balance.transform);
                var pop = star.gameObject.AddComponent<TweenScale>();
                pop.from = Vector3.zero;
                pop.duration = 0.3f;
                pop.delay = 0.2f * i;
                // star is declared inside the loop, so each lambda captures its own star rather
                // than the last one.
                pop.OnFinished.AddListener(() => balance.FinishStarAnim(star));
            }

            var upgrade = UI<UpgradeUIManager>("Upgrade", ui.transform, false);
            upgrade.panelTs = UI("UpgradePanel", upgrade.transform).gameObject.AddComponent<TweenScale>();
            upgrade.panelTs.from = Vector3.zero;
            upgrade.panelTs.duration = 0.3f;
            upgrade.levelTxt = Text("UpgradeLevel", upgrade.panelTs.transform, "");
            // This second lucky-draw panel is separate from the menu's. Both use the key
            // LuckyDraw, but in different group managers.
            var draw = LuckyDraw("GameLuckyDraw", ui.transform);
            balance.luckyDrawObj = draw.gameObject;

            Group(groups, "StartBuy", startBuy.gameObject);
            Group(groups, "Pause", pause.gameObject);
            Group(groups, "Game", tip.gameObject);
            Group(groups, "Resurgence", revive.gameObject);
            Group(groups, "RedPacket", packet.gameObject);
            Group(groups, "GameBalance", balance.gameObject);
            Group(groups, "Upgrade", upgrade.gameObject);
            Group(groups, "LuckyDraw", draw.gameObject);
        }
    }
}
