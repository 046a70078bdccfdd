/*
 * Registers the Home and Game scenes after naming layer 8, registering two materials and setting
 * the scripts' static state back to its start values. Both scene builds begin with Common, which
 * creates the event system, the kept audio manager and pay bridge, the effects, the GameManager
 * with its skin and avatar tables, and the message box prefab. Pages are made with Page, which
 * also adds a group with the same key to the given UIGroupManager. Many inspector fields are then
 * set by Fill through reflection, which names each new child after its field. Card, Chest,
 * LevelPage and the row prefabs build widgets that both scenes share.
 */
using System.Reflection;
using BehaviorDesigner.Runtime;
using BraroZa;
using Snaker;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.Scenes.Build;
using Mode = Snaker.GameController.GameMode;

namespace Host.Scenes
{
    using GameController = global::Snaker.GameController;

    /// <summary>The Snaker scenes: Home (main menu, nickname, mode pages, skins, avatars, lucky
    /// boxes, shop) and Game (the arena, HUD and its screens), with their prefabs and data tables.
    /// Audio and the pay bridge are kept across loads, once each, as NotDestroyOnLoad keeps them.</summary>
    public static class Snaker
    {
        public const string FirstScene = "SnakerTournamentPurchase_Home";

        public static void Register()
        {
            // Layer 8 is named Enemy here, before either scene is built.
            LayerMask.SetLayerName(8, "Enemy");
            Resources.Register("Materials/normal", Asset<Material>("normal"));
            Resources.Register("Materials/gray", Asset<Material>("gray"));
            // A new run of the program: the scripts' statics start from their first values.
            GameManager.startScene = "Home";
            GameManager.startPage = "MainMenu";
            GameController.gameMode = Mode.ENDLESS;
            GameController.enableOptimization = false;
            GameData.experience = 0;
            // The lists are cleared in place rather than replaced, so any other reference to the
            // same list objects also sees them empty.
            GameData.usedNameList.Clear();
            GameData.rewardSnakerList.Clear();
            // uniqueIdList is emptied together with the other statics, before any scene adds a
            // NotDestroyOnLoad through Kept.
            NotDestroyOnLoad.uniqueIdList.Clear();
            // Both instance statics are set to null, so nothing from an earlier run can be reached
            // through them.
            MessageBox.instance = null;
            PlayerSnaker.Instance = null;
            Engine.RegisterScene("SnakerTournamentPurchase_Home", BuildHome);
            Engine.RegisterScene("SnakerTournamentPurchase_Game", BuildGame);
        }

        // ---- pieces ----

        /// <summary>Sets each unset inspector field of mb (or only the named ones) to a new child of
        /// parent named after the field, holding the component its type names; a Sprite or AudioClip
        /// field gets a blank asset. Tweens start disabled: they play when the scripts ask.</summary>
        static void Fill(MonoBehaviour mb, Transform parent = null, params string[] only)
        {
            // Only public instance fields are visited, in the order reflection returns them.
            // Non-public and static fields are never touched.
            foreach (var f in mb.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                // && binds tighter than ||. A field is skipped when a name list is given and does
                // not contain it, or when it already holds a UnityEngine.Object; the as-cast gives
                // null for values that are not Objects. For example, Fill(card, null, "lockObj")
                // fills only lockObj, and only if it is still empty.
                if (only.Length > 0 && System.Array.IndexOf(only, f.Name) < 0 || f.GetValue(mb) as UnityEngine.Object != null) continue;
                var t = f.FieldType;
                object value = null;
                if (t == typeof(Sprite) || t == typeof(AudioClip))
                {
                    // Sprite and AudioClip get a bare instance made through Activator and named
                    // after the field. No scene object is created for them.
                    var asset = (UnityEngine.Object)System.Activator.CreateInstance(t);
                    asset.name = f.Name;
                    value = asset;
                }
                else if (t == typeof(GameObject)) value = UI(f.Name, parent ?? mb.transform).gameObject;
                else if (t == typeof(Transform) || t == typeof(RectTransform)) value = UI(f.Name, parent ?? mb.transform);
                else if (t.Namespace == "UnityEngine.UI" || t == typeof(SpriteRenderer) || t == typeof(TextMesh))
                {
                    var c = UI(f.Name, parent ?? mb.transform).gameObject.AddComponent(t);
                    // A tween made this way is switched off. A ScrollRect gets a content child so
                    // that its content field is set.
                    if (c is TweenMain tween) tween.enabled = false;
                    if (c is ScrollRect scroll) scroll.content = UI("content", scroll.transform);
                    value = c;
                }
                if (value != null) f.SetValue(mb, value);
            }
        }

        /// <summary>
        /// Adds a disabled uniform scale tween. With the defaults it scales from 0.5 to 1 over 0.3
        /// s; passing from = 0 makes the object grow out of nothing.
        /// </summary>
        static TweenScale ScaleTween(Transform t, float from = 0.5f, float to = 1f, float duration = 0.3f)
        {
            var tween = t.gameObject.AddComponent<TweenScale>();
            tween.from = Vector3.one * from;
            tween.to = Vector3.one * to;
            tween.duration = duration;
            tween.enabled = false;
            return tween;
        }

        /// <summary>
        /// Adds a disabled 0.3 s position tween. Some callers pass zero for both ends, so from and
        /// to are equal at build time.
        /// </summary>
        static TweenPos PosTween(Transform t, Vector3 from, Vector3 to)
        {
            var tween = t.gameObject.AddComponent<TweenPos>();
            tween.from = from;
            tween.to = to;
            tween.duration = 0.3f;
            tween.enabled = false;
            return tween;
        }

        /// <summary>A button without a label, its onClick wired to target.method.</summary>
        static Button Btn(string name, Transform parent, UnityEngine.Object target, string method, bool active = true)
        {
            var b = UI<Button>(name, parent, active);
            // Unlike Button, no label is made here, only an Image on the button's object.
            b.gameObject.AddComponent<Image>();
            b.onClick.AddPersistentListener(target, method);
            return b;
        }

        /// <summary>A page named after its UI group key, hidden until the group is shown.</summary>
        static RectTransform Page(UIGroupManager groups, string key, Transform parent, params GameObject[] more)
        {
            // Pages start inactive. The page is always objects[0], and the extra objects from more
            // follow it, so its group holds the page together with them.
            var page = UI(key, parent, false);
            var objects = new GameObject[more.Length + 1];
            objects[0] = page.gameObject;
            more.CopyTo(objects, 1);
            // Group is given the same key that names the page, so the page's object name and its
            // group key are always the same string.
            Group(groups, key, objects);
            return page;
        }

        /// <summary>
        /// Builds a named object whose NotDestroyOnLoad uniqueId is that name, then adds T to it.
        /// So AudioManager and AndroidSDKManager act as their own ids in uniqueIdList.
        /// </summary>
        static T Kept<T>(string name) where T : Component
        {
            var go = Build.Object(name);
            go.AddComponent<NotDestroyOnLoad>().uniqueId = name;
            return go.AddComponent<T>();
        }

        /// <summary>What both scenes hold: the event system, audio and the pay bridge (kept across
        /// loads), the effects, the data manager with its tables and the message box prefab.</summary>
        static GameManager Common(Camera effectCamera)
        {
            Add<EventSystem>("EventSystem");
            var audio = Kept<AudioManager>("AudioManager");
            audio.gameObject.AddComponent<AudioSource>();
            audio.musicAS = Add<AudioSource>("Music", audio.transform);
            audio.musicAS.loop = true;
            // Fill runs after musicAS has been set, so it only gives blank assets or children to
            // the audio manager fields that are still empty.
            Fill(audio);
            Kept<AndroidSDKManager>("AndroidSDKManager");

            var effects = Add<EffectManager>("EffectManager");
            // Both camera fields get the camera the scene passes in, which is the UI camera in
            // both scenes.
            effects.effectCamera = effects.followCamera = effectCamera;
            // Each key becomes a particle object with an EffectItem, and what Prefab returns for
            // it is stored under the same key.
            foreach (var key in new[] { "EatCandy", "StarEffect", "Success1", "Success2", "Success3", "Success4", "Success5" })
            {
                var fx = Add<ParticleSystem>(key);
                fx.gameObject.AddComponent<EffectItem>();
                effects.effects.Add(new EffectManager.Effect { key = key, prefab = Prefab(fx.gameObject) });
            }

            var gm = Add<GameManager>("GameManager");
            string[] names = { "青青", "小黄", "豆豆", "蓝波", "紫电", "赤焰", "金鳞" };
            int[] qualities = { 1, 1, 1, 2, 2, 3, 4 };
            for (int i = 0; i < names.Length; i++)
            {
                var id = "s0" + (i + 1);
                // Entry i gets id s0(i + 1) and quality qualities[i]. A quality of 3 or more gives
                // a head and neck sprite, no face and addColor false, so s06 and s07 are headed,
                // while s01 to s05 get a face and addColor true. For i = 2, bodyColor1 is (0.4,
                // 0.8, 0.4).
                bool headed = qualities[i] >= 3;
                gm.snakerDataList.Add(new SnakerData
                {
                    id = id, name = names[i], quality = qualities[i],
                    headSprite = headed ? Asset<Sprite>(id + "head") : null,
                    faceSprite = headed ? null : Asset<Sprite>(id + "face"),
                    neckSprite = headed ? Asset<Sprite>(id + "neck") : null,
                    body1 = Asset<Sprite>(id + "body1"), body2 = Asset<Sprite>(id + "body2"),
                    addColor = !headed, bodyColor1 = new Color(0.2f * i, 0.8f, 0.4f), bodyColor2 = new Color(0.9f, 0.2f * i, 0.3f),
                });
            }
            string[] heads = { "默认", "笑脸", "酷猫", "萌兔" };
            for (int i = 0; i < heads.Length; i++)
                gm.headPicDataList.Add(new HeadPictureData { id = "h00" + (i + 1), name = heads[i], headSprite = Asset<Sprite>("h00" + (i + 1)), outCircleColor = Color.white, insideCircleColor = new Color(0.3f, 0.6f, 0.9f) });
            // Each sprite table is fetched through Sprites by a base name.
            gm.rankSprites = Sprites("rank");
            gm.borderSprites = Sprites("border");
            gm.qulityCoins = Sprites("coin");
            gm.packageBagSprites = Sprites("bag");
            gm.packageBorderSprites = Sprites("packageBorder");
            // Both fields are given one and the same array, so changing an entry through either
            // field changes it for the other.
            gm.rankBgColor = gm.packageLineColor = new[] { Color.white, Color.white, Color.white, Color.white };

            // The message box is built in the scene and then handed to Prefab for
            // messageBoxPrefab. Its Sure and Cancel buttons call the MessageBox on the same
            // object.
            var box = UI("MessageBox");
            var mb = box.gameObject.AddComponent<MessageBox>();
            mb.boxTs = ScaleTween(UI("Box", box));
            mb.introTxt = Text("Intro", mb.boxTs.transform, "");
            mb.sureObject = Button("Sure", mb.boxTs.transform, "确定", mb, "Sure").gameObject;
            mb.cancelObject = Button("Cancel", mb.boxTs.transform, "取消", mb, "Cancel").gameObject;
            gm.messageBoxPrefab = Prefab(box.gameObject);
            // Fill runs after the tables and the prefab are assigned, so it only sets the
            // GameManager fields that are still empty.
            Fill(gm);
            return gm;
        }

        static void PlayerData(Transform parent)
        {
            // Every eligible field of the PlayerDataUI is filled by reflection, and each child is
            // created under the PlayerData object.
            Fill(UI<PlayerDataUI>("PlayerData", parent));
        }

        static CoinDataUI CoinData(Transform parent)
        {
            var coins = UI<CoinDataUI>("Coins", parent);
            // The Text goes on the same object as CoinDataUI, not on a child.
            coins.coinTxt = coins.gameObject.AddComponent<Text>();
            return coins;
        }

        /// <summary>A skin or avatar card: its button calls Click, and an EventTrigger calls
        /// OnSelectedGameObject when it is selected.</summary>
        static SnakerSkin Card(string name, Transform parent)
        {
            var card = UI<SnakerSkin>(name, parent);
            card.gameObject.AddComponent<Image>();
            card.button = card.gameObject.AddComponent<Button>();
            card.button.onClick.AddPersistentListener(card, "Click");
            var select = new EventTrigger.Entry { eventID = EventTriggerType.Select };
            select.callback.AddPersistentListener(card, "OnSelectedGameObject");
            card.gameObject.AddComponent<EventTrigger>().triggers.Add(select);
            // The order of the Fill calls matters. The first call creates the four container
            // objects, and the next calls place images and the price text under them, so each of
            // those calls needs its container to exist first.
            Fill(card, null, "snakerObj", "headObj", "coinObj", "lockObj");
            Fill(card, card.snakerObj.transform, "headImg", "faceImg", "neckImg", "bodyImg");
            Fill(card, card.headObj.transform, "headPicImg");
            Fill(card, card.coinObj.transform, "coinImg");
            Fill(card, card.lockObj.transform, "priceTxt");
            card.tr = card.gameObject.AddComponent<TweenRot>();
            card.tr.enabled = false;
            // The final Fill, with no names, sets any fields still empty and puts their children
            // under the card itself. tr has already been set by this point, so Fill skips it.
            Fill(card);
            return card;
        }

        /// <summary>The box screen of a draw: the chest shakes, opens, and shows its prize cards.</summary>
        static void Chest(RectTransform page, out Transform box, out Transform down, out Transform decoration, out TweenMain[] tweens, out Image light)
        {
            box = UI("Chest", page);
            down = UI("ChestBottom", page);
            decoration = UI("Decoration", box);
            light = UI<Image>("Light", page);
            // The light scales up from 0 to 1, and the chest slides from the origin up 120 units.
            // Both tweens are returned together in one TweenMain array.
            tweens = new TweenMain[] { ScaleTween(light.transform, 0f), PosTween(box, Vector3.zero, new Vector3(0, 120, 0)) };
        }

        static LuckyDrawUIManager LuckyDraw(RectTransform page)
        {
            var draw = page.gameObject.AddComponent<LuckyDrawUIManager>();
            // The out arguments are the manager's own fields, so Chest fills them directly. The
            // single Card is the one prize slot.
            Chest(page, out draw.boxTrans, out draw.downBoxTrans, out draw.decorationTrans, out draw.openBoxTm, out draw.lightImg);
            draw.snakerSkins = new[] { Card("Prize", page) };
            draw.boxStateTxt = Text("BoxState", page, "");
            draw.coinDataUI = CoinData(page);
            return draw;
        }

        static ModeUI ModeCard(string name, Transform parent, float x, Mode mode, int chapter)
        {
            var card = UI<ModeUI>(name, parent);
            card.gameObject.AddComponent<Image>();
            card.transform.localPosition = new Vector3(x, 0, 0);
            card.gameMode = mode;
            card.gameChapter = chapter;
            // Mode cards sit in one row at x = 0, 580 or -580, each with a scale tween from 0.7 to
            // 1 stored as ts.
            card.ts = ScaleTween(card.transform, 0.7f);
            Fill(card, null, "lightObj", "effectObj");
            return card;
        }

        /// <summary>A mode carousel page: Left/Right (or the arrow keys while OK is selected) turn
        /// it, OK starts the mode in the middle or opens its chapter.</summary>
        static SelectLevelUIManager LevelPage(UIGroupManager groups, string key, Transform parent, bool chapter)
        {
            var page = Page(groups, key, parent);
            // Chapter pages get LevelBackButton, and the top selection page gets BackButton.
            if (chapter) page.gameObject.AddComponent<LevelBackButton>();
            else page.gameObject.AddComponent<BackButton>();
            var level = page.gameObject.AddComponent<SelectLevelUIManager>();
            level.instructionObj = UI<Image>("Instruction", page).gameObject;
            level.instructionTxt = Text("InstructionText", level.instructionObj.transform, "");
            level.instructionTs = ScaleTween(level.instructionObj.transform);
            // OK is a labelled button kept as okObj and calls StartGame, while Left and Right are
            // unlabelled buttons made with Btn.
            level.okObj = Button("OK", page, "确定", level, "StartGame").gameObject;
            Btn("Left", page, level, "LeftArrow");
            Btn("Right", page, level, "RightArrow");
            return level;
        }

        static GameObject SkinRowPrefab()
        {
            // Builds a row of six full Cards. The same prefab is used for both the skin page and
            // the avatar page.
            var row = UI<SkinGroupUI>("SkinRow");
            row.ssUI = new SnakerSkin[6];
            for (int i = 0; i < 6; i++) row.ssUI[i] = Card("Card" + (i + 1), row.transform);
            return Prefab(row.gameObject);
        }

        static GameObject BoxRowPrefab()
        {
            // Builds a row of five BoxUI slots, each with an Image, and returns the result of
            // Prefab on the row.
            var row = UI<BoxGroupUI>("BoxRow");
            row.boxUI = new JoyDinosaur.BoxUI[5];
            for (int i = 0; i < 5; i++)
            {
                row.boxUI[i] = UI<JoyDinosaur.BoxUI>("Box" + (i + 1), row.transform);
                row.boxUI[i].gameObject.AddComponent<Image>();
            }
            return Prefab(row.gameObject);
        }

        // ---- Home ----

        static void BuildHome()
        {
            var uiCamera = Add<Camera>("UICamera");
            // The UI camera is created before Common, which gives it to the effect manager.
            var gm = Common(uiCamera);
            var background = Add<SpriteRenderer>("Background");
            var canvas = UI("Canvas");
            PlayerData(canvas);
            var root = UI("UIManager", canvas);
            var menu = root.gameObject.AddComponent<MenuUIManager>();
            var groups = root.gameObject.AddComponent<UIGroupManager>();
            gm.menuUIManager = menu;
            menu.bgSR = background;
            // Only the three named sprite fields are filled. Every other menu field is left as it
            // is.
            Fill(menu, null, "bgSprite", "subBgSprite", "shopBgSprite");

            var main = Page(groups, "MainMenu", root);
            var mainMenu = main.gameObject.AddComponent<MainMenuUIManager>();
            mainMenu.logoTS = ScaleTween(UI<Image>("logo", main).transform, 0f);
            var snake = UI<MoveEyesSnaker>("MenuSnake", main);
            // The menu snake's tween slides it from x = -900 to the origin.
            mainMenu.snakerTs = new[] { PosTween(snake.transform, new Vector3(-900, 0, 0), Vector3.zero) };
            snake.eyeBallTp = new[] { PosTween(UI("EyeL", snake.transform), Vector3.zero, Vector3.zero), PosTween(UI("EyeR", snake.transform), Vector3.zero, Vector3.zero) };
            snake.ballTp = new[] { PosTween(UI("Ball", snake.transform), Vector3.zero, Vector3.zero) };
            // Each eye position array has a left eye and a right eye entry. Moving from left to
            // middle to right shifts both eyes by 6, from -26 and 14 to -20 and 20 to -14 and 26,
            // and the ball moves the same way, from -6 to 0 to 6.
            snake.leftEyeBallPos = new[] { new Vector3(-26, 0, 0), new Vector3(14, 0, 0) };
            snake.midEyeBallPos = new[] { new Vector3(-20, 0, 0), new Vector3(20, 0, 0) };
            snake.rightEyeBallPos = new[] { new Vector3(-14, 0, 0), new Vector3(26, 0, 0) };
            snake.leftBallPos = new[] { new Vector3(-6, -20, 0) };
            snake.midBallPos = new[] { new Vector3(0, -20, 0) };
            snake.rightBallPos = new[] { new Vector3(6, -20, 0) };
            snake.mouseTrans = UI("Mouth", snake.transform);
            Button("Start", main, "开始游戏", menu, "LoadSelectLevel");
            Button("Skin", main, "皮肤", menu, "LoadSkin");
            Button("Head", main, "头像", menu, "LoadHead");
            Button("Shop", main, "商店", menu, "LoadShop");
            menu.luckyBoxesObj = Button("LuckyBoxes", main, "幸运宝箱", menu, "LoadLuckyBoxes").gameObject;

            var nickPage = Page(groups, "Nickname", root);
            var nick = nickPage.gameObject.AddComponent<NicknameUIManager>();
            // The listener string uses the method:argument form, here RandomName with False, the
            // same form that Buy:i and Revive:n use.
            nick.randomNameObj = Button("RandomName", nickPage, "换一个", nick, "RandomName:False").gameObject;
            nick.shakeTrans = UI("Dice", nickPage);
            nick.nicknameTxt = Text("NicknameText", nickPage, "");
            Button("Confirm", nickPage, "确定", nick, "Confirm");

            var select = LevelPage(groups, "SelectLevel", root, false);
            var endless = ModeCard("EndlessCard", select.transform, 0, Mode.ENDLESS, 0);
            endless.eyelipAnims = new AutoPlayAnim[2];
            for (int i = 0; i < 2; i++)
            {
                endless.eyelipAnims[i] = UI<AutoPlayAnim>("Eyelid" + (i + 1), endless.transform);
                endless.eyelipAnims[i].gameObject.AddComponent<Image>();
                endless.eyelipAnims[i].frames = new[] { Asset<Sprite>("eyeOpen"), Asset<Sprite>("eyeHalf"), Asset<Sprite>("eyeShut"), Asset<Sprite>("eyeHalf") };
            }
            // The eyelid animators are built by hand first, so Fill is limited to four fields.
            // Afterwards the eye tween ends 8 to the right and the ball tween 6 up.
            Fill(endless, null, "eyesTp", "ballTp", "eyelashObj", "mouseTrans");
            endless.eyesTp.to = new Vector3(8, 0, 0);
            endless.ballTp.to = new Vector3(0, 6, 0);
            // The middle card is ENDLESS. The chapter cards carry Mode.NULL with chapters 2 and 3,
            // at 580 to the right and 580 to the left.
            select.modeUI = new[] { endless, ModeCard("Chapter2Card", select.transform, 580, Mode.NULL, 2), ModeCard("Chapter3Card", select.transform, -580, Mode.NULL, 3) };
            var chapter2 = LevelPage(groups, "Chapter2", root, true);
            // The chapter 2 page holds TIME in the middle, SCORE on the right and COMPETITION on
            // the left. Chapter 3 holds FFA and SURVIVAL.
            chapter2.modeUI = new[] { ModeCard("TimeCard", chapter2.transform, 0, Mode.TIME, 2), ModeCard("ScoreCard", chapter2.transform, 580, Mode.SCORE, 2), ModeCard("BallCard", chapter2.transform, -580, Mode.COMPETITION, 2) };
            var chapter3 = LevelPage(groups, "Chapter3", root, true);
            chapter3.modeUI = new[] { ModeCard("FFACard", chapter3.transform, 0, Mode.FFA, 3), ModeCard("SurvivalCard", chapter3.transform, 580, Mode.SURVIVAL, 3) };

            // One row prefab is built once here and given to both the skin page and the avatar
            // page.
            var row = SkinRowPrefab();
            var skinPage = Page(groups, "Skin", root);
            skinPage.gameObject.AddComponent<BackButton>();
            var skin = skinPage.gameObject.AddComponent<SkinUIManager>();
            skin.snakerGroupPrefab = row;
            Fill(skin);
            var headPage = Page(groups, "Head", root);
            headPage.gameObject.AddComponent<BackButton>();
            var head = headPage.gameObject.AddComponent<HeadUIManager>();
            head.headGroupPrefab = row;
            Fill(head);

            // The draw page is built first so that the boxes manager can hold its object as
            // luckDrawObj.
            var drawPage = Page(groups, "LuckyDraw", root);
            LuckyDraw(drawPage);
            var boxesPage = Page(groups, "LuckyBoxes", root);
            boxesPage.gameObject.AddComponent<BackButton>();
            var boxes = boxesPage.gameObject.AddComponent<LuckyBoxesUIManager>();
            boxes.boxGroupPrefab = BoxRowPrefab();
            boxes.luckDrawObj = drawPage.gameObject;
            Fill(boxes);

            var shopPage = UI("ShopPage", root, false);
            var shop = shopPage.gameObject.AddComponent<ShopUIManager>();
            int[] counts = { 100, 300, 800, 2000 };
            shop.shopItems = new ShopItem[counts.Length];
            for (int i = 0; i < counts.Length; i++)
            {
                // Item i calls Buy with argument i, has toolId TOOL(i + 1), gets count counts[i]
                // and price 6 * (i + 1). The last item is TOOL4, with 2000 coins at price 24.
                var item = Btn("Coins" + (i + 1), shopPage, shop, "Buy:" + i).gameObject.AddComponent<ShopItem>();
                item.toolId = "TOOL" + (i + 1);
                item.count = counts[i];
                item.price = 6 * (i + 1);
                Fill(item);
                shop.shopItems[i] = item;
            }
            // Three package buttons call BuyPackage with 1, 2 and 3.
            for (int i = 1; i <= 3; i++) Button("Package" + i, shopPage, "礼包" + i, shop, "BuyPackage:" + i);
            shop.coinDataUI = CoinData(shopPage);
            shop.strengthDataUI = UI<StrengthDataUI>("Strength", shopPage);
            Fill(shop.strengthDataUI);
            var shopBack = Add<BackButton>("ShopBack", root, false);
            var gameBack = Add<ShopBackButton>("ShopFromGameBack", root, false);
            // Both groups show the same shop page but with different back buttons, both inactive
            // when built: Shop uses BackButton and ShopFromGame uses ShopBackButton.
            Group(groups, "Shop", shopPage.gameObject, shopBack.gameObject);
            Group(groups, "ShopFromGame", shopPage.gameObject, gameBack.gameObject);

            var packagePage = Page(groups, "ShopPackage", root);
            var package = packagePage.gameObject.AddComponent<ShopPackageUIManager>();
            Chest(packagePage, out package.boxTrans, out package.downBoxTrans, out package.decorationTrans, out package.openBoxTm, out package.lightImg);
            package.coinDataUI = CoinData(packagePage);
            package.skins = new SnakerSkinInPackage[4];
            for (int i = 0; i < 4; i++)
            {
                // The four reward slots start inactive. Each one scales up from 0 and slides from
                // y = -200 up to its place.
                var prize = UI<SnakerSkinInPackage>("Reward" + (i + 1), packagePage, false);
                prize.ts = ScaleTween(prize.transform, 0f);
                prize.tp = PosTween(prize.transform, new Vector3(0, -200, 0), Vector3.zero);
                Fill(prize, null, "typeSnakerObj", "typeCoinObj");
                // The nested Fill calls follow the same order as in Card: typeSnakerObj and
                // typeCoinObj first, then the parts under typeSnakerObj, then the images under
                // snakerObj and coinObj.
                Fill(prize, prize.typeSnakerObj.transform, "snakerObj", "coinObj", "ownerObj", "borderImg", "borderLineImg", "nameTxt", "tr");
                Fill(prize, prize.snakerObj.transform, "headImg", "faceImg", "neckImg", "bodyImg");
                Fill(prize, prize.coinObj.transform, "coinImg");
                Fill(prize, prize.typeCoinObj.transform, "typeCoinImg");
                package.skins[i] = prize;
            }
        }

        // ---- Game ----

        /// <summary>A snake under root: head and face sprites, and its name label beside it.</summary>
        static T SnakeIn<T>(Transform root) where T : SingleSnaker
        {
            var snake = Add<T>("Snake", root);
            snake.headSR = Add<SpriteRenderer>("Head", snake.transform);
            snake.faceSR = Add<SpriteRenderer>("Face", snake.transform);
            // The name label is created under root, beside the snake rather than inside it, and
            // SnakerName's target points back at the snake's transform.
            snake.nickNameTM = Add<TextMesh>("Name", root);
            var label = snake.nickNameTM.gameObject.AddComponent<SnakerName>();
            label.mr = label.gameObject.AddComponent<MeshRenderer>();
            label.target = snake.transform;
            return snake;
        }

        static void BuildGame()
        {
            var uiCamera = Add<Camera>("UICamera");
            Common(uiCamera);
            var mainCamera = Add<Camera>("Main Camera");
            mainCamera.tag = "MainCamera";
            // The main camera's orthographic size is 20, and SmoothFollow2D is later given the
            // player's snake to follow.
            mainCamera.orthographicSize = 20f;
            var follow = mainCamera.gameObject.AddComponent<SmoothFollow2D>();
            follow.moveDelta = 1f;

            // The HUD's manager wakes before GameController, which then opens the prop panel on top.
            var canvas = UI("Canvas");
            var gc = Add<GameController>("GameController");
            // Player data and the prop state stay up under every screen: the prop panel updates both.
            PlayerData(canvas);
            Fill(UI<PropStateUI>("PropState", canvas));
            var root = UI("UIManager", canvas);
            var ui = root.gameObject.AddComponent<GameUIManager>();
            var groups = root.gameObject.AddComponent<UIGroupManager>();
            gc.uiManager = ui;
            ui.UICamera = uiCamera;
            ui.mainCamera = mainCamera;
            // The canvas is given to the UI manager as the parent for message boxes.
            ui.messageBoxParent = canvas;

            var hud = UI("HUD", root, false);
            ui.snakerLengthTxt = Text("Length", hud, "");
            ui.snakerkillTxt = Text("Kills", hud, "");
            ui.gameTimeTxt = Text("Time", hud, "");
            // Ten rank lines, Rank1 to Rank10, are added to highBoardList in order, each with a
            // name text and a score text.
            for (int i = 1; i <= 10; i++)
            {
                var line = UI<HighBoardItem>("Rank" + i, hud);
                line.nameTxt = Text("Name", line.transform, "");
                line.scoreTxt = Text("Score", line.transform, "");
                ui.highBoardList.Add(line);
            }
            var fps = UI<FPSDisplay>("FPS", hud);
            fps.mFPSText = fps.gameObject.AddComponent<Text>();
            // ArrowTip and Warning start hidden. They are handed on further down, to ItemSpawner
            // and SurvivalController.
            var arrow = UI("ArrowTip", hud, false);
            var warning = UI<Image>("Warning", hud, false);
            // The HUD is grouped by hand instead of through Page because its object is named HUD
            // while its key is Game.
            Group(groups, "Game", hud.gameObject);

            var propPage = Page(groups, "Prop", root);
            var prop = propPage.gameObject.AddComponent<PropUIManager>();
            prop.ts = ScaleTween(propPage);
            string[] buys = { "BuyDoubleLength", "BuyDoubleExperience", "BuyUnbeatableChance" };
            prop.buttonImg = new Image[3];
            prop.buttonTxt = new Text[3];
            prop.freeObj = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                // Button i calls the ith name in buys. All three show 50 coins and have a hidden
                // Free child kept in freeObj.
                var b = Button("Prop" + i, propPage, "50金币", prop, buys[i]);
                prop.buttonImg[i] = b.GetComponent<Image>();
                prop.buttonTxt[i] = b.GetComponentInChildren<Text>(true);
                prop.freeObj[i] = UI("Free", b.transform, false).gameObject;
            }
            UI("DoubleLength", propPage);
            prop.closeObj = Button("Close", propPage, "开始", prop, "Close").gameObject;
            Fill(prop, null, "openSp", "closeSp");

            var pause = Page(groups, "Pause", root);
            Button("Continue", pause, "继续", gc, "ContinueGame");
            Button("Back", pause, "返回", gc, "BackToLevel");

            var over = Page(groups, "GameOver", root);
            var gameOver = over.gameObject.AddComponent<GameOverUIManager>();
            gameOver.gameOverRanks = new GameOverRank[4];
            for (int r = 1; r <= 4; r++)
            {
                var place = UI<GameOverRank>("Place" + r, over);
                // Place r holds rank r and is stored at index r - 1, so Place1 is at index 0 and
                // Place4 is at index 3.
                place.rank = r;
                place.tp = PosTween(place.transform, Vector3.zero, Vector3.zero);
                place.ts = ScaleTween(place.transform, 0f);
                Fill(place);
                gameOver.gameOverRanks[r - 1] = place;
            }

            var drawPage = Page(groups, "LuckyDraw", root);
            LuckyDraw(drawPage);
            var balancePage = Page(groups, "GameBalance", root);
            var balance = balancePage.gameObject.AddComponent<GameBalanceUIManager>();
            balance.replayBtnObj = Button("Replay", balancePage, "再来一局", balance, "RestartGame").gameObject;
            Button("Back", balancePage, "返回", balance, "SelectLevel");
            balance.luckyDrawObj = drawPage.gameObject;
            Fill(balance);
            // Each star's animation ends with the FinishStarAnim event, passing its transform.
            for (int i = 1; i <= 3; i++)
            {
                var star = UI<Image>("star" + i, balancePage).transform;
                // Star durations increase with the star, 0.3, 0.6 and 0.9 s. Unlike the other
                // tweens, these are switched on when built.
                var grow = ScaleTween(star, 0f, 1f, 0.3f * i);
                grow.enabled = true;
                grow.OnFinished.AddPersistentListener(balance, "FinishStarAnim", star);
            }
            var upgradePage = Page(groups, "Upgrade", root);
            var upgrade = upgradePage.gameObject.AddComponent<UpgradeUIManager>();
            upgrade.panelTs = ScaleTween(upgradePage);
            upgrade.levelTxt = Text("Level", upgradePage, "");

            // The HUD stays up under a red packet found in play.
            var redPage = Page(groups, "RedPacket", root, hud.gameObject);
            // redPacketObj is the page object itself, and its group also holds the HUD.
            ui.redPacketObj = redPage.gameObject;
            var red = redPage.gameObject.AddComponent<RedPacketUIManager>();
            Chest(redPage, out red.boxTrans, out red.downBoxTrans, out red.decorationTrans, out red.openBoxTm, out red.lightImg);
            red.snakerSkin = Card("Prize", redPage);
            red.boxStateTxt = Text("BoxState", redPage, "");

            var revivePage = Page(groups, "Revive", root);
            var revive = revivePage.gameObject.AddComponent<ReviveUIManager>();
            // The revive page has its own UIGroupManager, whose Free, Coin and RMB groups each
            // hold one of the three buttons.
            var reviveGroups = revivePage.gameObject.AddComponent<UIGroupManager>();
            revive.ts = ScaleTween(revivePage);
            // Revive receives 0, 1 or 2 from the Free, Coin and RMB buttons.
            revive.freeObj = Button("Free", revivePage, "免费复活", revive, "Revive:0").gameObject;
            revive.coinObj = Button("Coin", revivePage, "20金币复活", revive, "Revive:1").gameObject;
            revive.rmbObj = Button("RMB", revivePage, "购买复活", revive, "Revive:2").gameObject;
            Button("GiveUp", revivePage, "放弃", revive, "Close");
            Group(reviveGroups, "Free", revive.freeObj);
            Group(reviveGroups, "Coin", revive.coinObj);
            Group(reviveGroups, "RMB", revive.rmbObj);

            var enemies = Add<EnemySpawner>("EnemySpawner");
            var enemy = Build.Object("Enemy");
            var enemySnake = SnakeIn<EnemySnaker>(enemy.transform);
            var tree = enemySnake.gameObject.AddComponent<BehaviorTree>();
            // The tree's tasks are given as strings. Only FindFood has an argument,
            // targetTag=Food, the same tag the item prefab gets below.
            tree.tasks = new[] { "Snaker.FindFood targetTag=Food", "Snaker.LookAtTowards", "Snaker.CloseToFood", "Snaker.FoodEatenByOthers" };
            tree.variableNames = new[] { "moveTrans" };
            // The variable moveTrans is bound to the enemy snake's own transform.
            tree.variableValues = new UnityEngine.Object[] { enemySnake.transform };
            // The whole Enemy object, holding the snake and its label, goes through Prefab and
            // becomes the enemy prefab.
            enemies.enemyPrefab = Prefab(enemy);
            gc.enemySpawner = enemies;

            var items = Add<ItemSpawner>("ItemSpawner", null, false);
            items.itemParent = Build.Object("Items").transform;
            var item = Add<SpriteRenderer>("Item").gameObject.AddComponent<Item>();
            // Items are tagged Food, the tag that the enemy tree's FindFood looks for.
            item.tag = "Food";
            Fill(item);
            items.itemPrefab = Prefab(item.gameObject);
            items.arrowTipObj = arrow.gameObject;
            var kid = Add<SpriteRenderer>("SnowKid");
            kid.gameObject.AddComponent<SnowKid>();
            items.snowkidPrefab = Prefab(kid.gameObject);
            gc.itemSpawner = items;

            var player = Build.Object("Player", null, false);
            var snake = SnakeIn<PlayerSnaker>(player.transform);
            // The player snake starts with a body length of 9 and is the camera's follow target.
            snake.initBodyLength = 9;
            follow.target = snake.transform;
            gc.player = player;

            var shield = Add<ProtectionBall>("Shield");
            shield.totalPs = new[] { Add<ParticleSystem>("Glow", shield.transform), Add<ParticleSystem>("Ring", shield.transform) };
            gc.protectEffectPrefab = Prefab(shield.gameObject);
            gc.ballEffectPrefab = Prefab(Add<ParticleSystem>("BallEffect").gameObject);
            gc.candyEffectPrefabs = new[] { Prefab(Add<ParticleSystem>("CandyEffect1").gameObject), Prefab(Add<ParticleSystem>("CandyEffect2").gameObject) };

            // Survival: the arena's four quarters, two of which catch fire each time.
            var survival = Add<SurvivalController>("SurvivalController", null, false);
            survival.warningImg = warning;
            var hazard = Add<SurvivalItem>("Hazards");
            var quarters = Add<SurvivalGroup>("Quarters", hazard.transform);
            quarters.randomAreaCount = 2;
            quarters.areas = new SurvivalArea[4];
            for (int i = 0; i < 4; i++)
            {
                var area = Add<SpriteRenderer>("Area" + (i + 1), quarters.transform).gameObject.AddComponent<SurvivalArea>();
                // Even i is placed on the left (x = -43) and odd i on the right (43); i = 0 and 1
                // go on top (24.25), and 2 and 3 below. So Area1 is at (-43, 24.25) and Area4 at
                // (43, -24.25).
                area.transform.localPosition = new Vector3(i % 2 == 0 ? -43f : 43f, i < 2 ? 24.25f : -24.25f, 0);
                area.leftTrans = Build.Object("Left", area.transform).transform;
                // The edge markers sit 43 units to each side and 24.25 units above and below each
                // area's centre, half of an 86 by 48.5 quarter. The four quarters therefore meet
                // at x = 0 and y = 0.
                area.leftTrans.localPosition = new Vector3(-43f, 0, 0);
                area.rightTrans = Build.Object("Right", area.transform).transform;
                area.rightTrans.localPosition = new Vector3(43f, 0, 0);
                area.upTrans = Build.Object("Up", area.transform).transform;
                area.upTrans.localPosition = new Vector3(0, 24.25f, 0);
                area.downTrans = Build.Object("Down", area.transform).transform;
                area.downTrans.localPosition = new Vector3(0, -24.25f, 0);
                quarters.areas[i] = area;
            }
            hazard.survivalGroups = new[] { quarters };
            // A round takes 66.5 s (60 s wait, 3 s warning, 3 s show, 0.5 s burn): four fit in the 5 minutes.
            var fire = Prefab(hazard.gameObject);
            // The same prefab is listed four times, once for each round.
            survival.survivalPrefabs = new[] { fire, fire, fire, fire };
            gc.survivalController = survival;
        }
    }
}
