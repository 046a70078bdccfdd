using System.Collections.Generic;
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
        public const string FirstScene = "CrossyRoad";

        public static void Register()
        {
            Engine.RegisterScene(FirstScene, BuildScene);
        }

        static Sprite[] Sprites(string name, int count)
        {
            var sprites = new Sprite[count];
            for (int i = 0; i < count; i++) sprites[i] = Asset<Sprite>(name + i);
            return sprites;
        }

        static UIGroupManager.UIGroup Group(string key, params Component[] objects)
        {
            return new UIGroupManager.UIGroup { key = key, objects = System.Array.ConvertAll(objects, c => c.gameObject) };
        }

        /// <summary>An EventTrigger entry for Select, wired in the inspector to target.method.</summary>
        static void OnSelect(GameObject go, Object target, string method)
        {
            var entry = new EventTrigger.Entry { eventID = EventTriggerType.Select };
            entry.callback.AddPersistentListener(target, method);
            (go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>()).triggers.Add(entry);
        }

        static void BuildScene()
        {
            var es = Add<EventSystem>("EventSystem");
            var uiCamera = Add<Camera>("UICamera");
            var effectCamera = Add<Camera>("EffectCamera");
            effectCamera.transform.localPosition = new Vector3(0, 0, -10);

            var audio = Add<AudioManager>("AudioManager");
            audio.gameObject.AddComponent<AudioSource>();
            audio.musicAS = Add<AudioSource>("Music", audio.transform);
            audio.musicAS.loop = true;
            foreach (var f in typeof(AudioManager).GetFields())
                if (f.FieldType == typeof(AudioClip)) f.SetValue(audio, Asset<AudioClip>(f.Name));

            var effects = Add<EffectManager>("EffectManager");
            effects.followCamera = uiCamera;
            effects.effectCamera = effectCamera;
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
            gm.rankSprites = Sprites("rank", 4);
            gm.rankBgColor = new[] { Color.white, Color.red, Color.black, Color.clear };
            gm.qulityCoins = Sprites("coin", 4);
            gm.messageBox = MessageBoxPrefab();
            var gmGroups = gm.gameObject.AddComponent<UIGroupManager>();

            var header = PlayerHeader();
            var home = UI("Home");
            var game = Object("Game");
            gmGroups.myUIGroupsList.Add(Group("Home", home, header));
            gmGroups.myUIGroupsList.Add(Group("Game", game.transform, header));

            BuildMenu(home, es, gm);
        }

        static GameObject MessageBoxPrefab()
        {
            var root = UI("MessageBox");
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
            group.ssUI = new SkinItemUI[6];
            for (int i = 0; i < 6; i++) group.ssUI[i] = SkinItem("Item" + (i + 1), group.transform);
            return Prefab(group.gameObject);
        }

        static GameObject BoxGroupPrefab()
        {
            var group = UI<BoxGroupUI>("BoxGroup");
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
            var groups = menu.gameObject.AddComponent<UIGroupManager>();

            var main = UI("MainMenu", menu.transform, false);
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
            var packs = new[] { ("TOOL1", 200, 2), ("TOOL2", 600, 6), ("TOOL3", 1200, 10) };
            shop.shopItems = new ShopItem[packs.Length];
            for (int i = 0; i < packs.Length; i++)
            {
                var item = Button("ShopItem" + (i + 1), shop.transform, "", shop, "Buy:" + i).gameObject.AddComponent<ShopItem>();
                (item.toolId, item.count, item.price) = packs[i];
                item.countTxt = Text("ShopCount" + (i + 1), item.transform, "");
                item.priceTxt = Text("ShopPrice" + (i + 1), item.transform, "");
                shop.shopItems[i] = item;
            }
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

            var selectLevel = UI<BackButton>("SelectLevel", menu.transform, false);
            Button("SelectLevelPlay", selectLevel.transform, "过马路", gm, "LoadLevel:Game");

            groups.myUIGroupsList = new List<UIGroupManager.UIGroup>
            {
                Group("MainMenu", main), Group("Nickname", nick), Group("Skin", skin), Group("Head", head),
                Group("Shop", shop, shopBack), Group("ShopFromGame", shop, shopFromGameBack),
                Group("LuckyBoxes", boxes), Group("SelectLevel", selectLevel), Group("LuckyDraw", draw),
            };

            var scenery = Add<MenuAnimation>("MenuScenery", home);
            scenery.bullTr = Object("Bull", scenery.transform).transform;
            Object("BullModel", scenery.bullTr);
            scenery.pandaTr = Object("Panda", scenery.transform).transform;
            scenery.jumpPos = new[] { new Vector3(-2, 0.5f, 0), new Vector3(-1, 0.5f, 0), new Vector3(0, 0.5f, 0), new Vector3(1, 0.5f, 0), new Vector3(2, 0.5f, 0) };
            scenery.train = Object("MenuTrain", scenery.transform).transform;
            scenery.trainLight = Add<Light>("MenuTrainLight", scenery.transform);
            scenery.trainLight.enabled = false;
            for (int i = 0; i < 2; i++)
            {
                var cloud = Add<Cloud>("Cloud" + (i + 1), home);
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
    }
}
