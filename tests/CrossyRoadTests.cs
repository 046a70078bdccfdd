/*
 * End-to-end xUnit tests of the CrossyRoad game, each driving its own launch through Play: clicks
 * and KeyCode names go in, and the checks read the game's singletons, PlayerPrefs, GameData and
 * objects looked up by name. Launch resets the statics the game keeps between scene loads before
 * it builds a new Play. Reload loads the scene again so that saved prefs are read anew. Other
 * helpers reach into a run directly: they place the hero, spawn cars or logs from the vehicle
 * pool, and step time in fixed waits. The tests cover the menus, shop and boosts, hopping, deaths
 * and revives, the end-of-run rewards and the experience bands.
 */
using System.Linq;
using System.Reflection;
using CrossyRoad;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using GameState = PublicDefinitions.GameStateClass.GameState;

namespace Games.Tests
{
    public class CrossyRoadTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test starts from its own launch with
        /// seed 1 on the Home scene.
        /// </summary>
        readonly Play play = Launch();

        /// <summary>A new run of the program: the statics the game keeps across scene loads start over.</summary>
        static Play Launch(int seed = 1, string startScene = "Home")
        {
            // startScene and startPage are statics, so each launch sets both rather than relying
            // on what an earlier test left.
            GameManager.startScene = startScene;
            GameManager.startPage = "MainMenu";
            // ResurgenceCount is a private static that outlives the scene, so it is zeroed here;
            // the revive tests expect the first revive of each test to be free.
            typeof(ResurgenceManager).GetField("ResurgenceCount", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
            return new Play("CrossyRoad", seed);
        }

        /// <summary>Loads the scene again, as the game does, so that saved prefs are read at start.</summary>
        void Reload(string startScene = "Home")
        {
            GameManager.startScene = startScene;
            // Callers such as the header test read texts right after Reload with no wait of their
            // own, so this single frame is all the scene gets before those reads.
            Engine.LoadSceneNow("CrossyRoad");
            Engine.Frame();
        }

        /// <summary>
        /// Shown counts any non-null result of Play.Go as shown; Get calls GetComponent on that
        /// result, so it throws when Go gives null.
        /// </summary>
        static T Get<T>(string name) where T : Component { return Play.Go(name).GetComponent<T>(); }
        static bool Shown(string name) { return Play.Go(name) != null; }
        static CrossyRoad.Player Hero { get { return CrossyRoad.Player.Instance; } }
        static GameCtrl Ctrl { get { return GameCtrl.Instance; } }

        void StartRound()
        {
            // A saved name keeps the nickname prompt from appearing, as the launch test shows once
            // a name has been confirmed.
            PlayerPrefs.SetString("CrossyRoad_PlayerName", "Bob");
            Reload("Game");
            play.Wait(0.1f);
            play.Click("StartGameButton");
            play.Wait(0.1f);
        }

        void Hop(string key = "Space")
        {
            // In the run test Space hops one lane along +x and RightArrow moves one step along −z.
            play.Key(key);
            // 0.3 s lets a hop finish before the next key or check, which the run test needs for
            // exact positions such as (2, 0.5, −1).
            play.Wait(0.3f);
        }

        static string Message { get { return Play.Text("MessageBoxText"); } }
        /// <summary>
        /// Joins both owner lists and the coin count into one string, so a reward that changes any
        /// of the three shows up as a difference without the test knowing which one changed.
        /// </summary>
        static string Owned() { return PlayerPrefs.GetString("CrossyRoad_Owner") + PlayerPrefs.GetString("CrossyRoad_HeadOwner") + GameData.GameCoin; }

        /// <summary>Puts the player on the lane before the first lane of type at or past x 5.</summary>
        static int BeforeLane(Road.RoadType type)
        {
            var lanes = RoadsManager.Instance.roadPool.UsingList;
            // A lane qualifies when it has the wanted type, sits at x 5 or beyond, and the lane at
            // x − 1 has another type, so it opens a run. With grass at 6, water at 7 and 8, road
            // at 11 and water at 12, the candidates are 7 and 12 and x becomes 6. Min throws when
            // no lane qualifies.
            int x = lanes.Where(r => r.roadType == type && r.transform.position.x >= 5 && lanes.Any(b => b.transform.position.x == r.transform.position.x - 1 && b.roadType != type))
                .Min(r => (int)r.transform.position.x) - 1;
            // The hero is moved without a hop; y 0.5 matches the positions that hops leave the
            // hero at in the run test.
            Hero.transform.position = new Vector3(x, 0.5f, 0);
            return x;
        }

        void WaitUntil(System.Func<bool> done, float seconds)
        {
            // Checks once per 1/60 s step and stops early; 5 s allows up to 300 steps, then the
            // final assertion fails the test if done never held.
            for (int i = 0; i < seconds * 60 && !done(); i++) play.Wait(1f / 60);
            Assert.True(done());
        }

        void LoseBySides()
        {
            // Vector3.forward is +z, so the hero lands 8 units to the side. The 2.1 s wait covers
            // the loss and the revive panel, since callers click ReviveButton or GiveUpButton
            // right after.
            Hero.transform.position += Vector3.forward * 8;
            play.Wait(2.1f);
        }

        [Fact]
        public void LaunchShowsTheMainMenuWithMusicAndAsksOnceForANickname()
        {
            var music = AudioManager.Instance.musicAS;
            Assert.True(music.isPlaying);
            Assert.Same(AudioManager.Instance.menuMusic, music.clip);
            // A first launch has no saved name, so the nickname panel shows over the main menu;
            // with no boxes saved, the lucky boxes button stays hidden.
            Assert.True(Shown("MainMenu") && Shown("Nickname"));
            Assert.False(Shown("LuckyBoxesButton"));
            var first = Play.Text("NicknameText");
            // The random name does not change on the click itself but within the 0.7 s that
            // follows.
            play.Click("RandomNameButton");
            Assert.Equal(first, Play.Text("NicknameText"));
            play.Wait(0.7f);
            var second = Play.Text("NicknameText");
            Assert.NotEqual(first, second);
            play.Click("NicknameConfirm");
            Assert.Equal(second, PlayerPrefs.GetString("CrossyRoad_PlayerName"));
            Assert.False(Shown("Nickname"));

            // With one box saved, the reloaded menu shows the lucky boxes button, and the
            // confirmed name keeps the prompt away.
            PlayerPrefs.SetInt("CrossyRoad_BoxCount", 1);
            Reload();
            Assert.False(Shown("Nickname"));
            Assert.True(Shown("LuckyBoxesButton"));
            Play.NoExceptions();
        }

        [Fact]
        public void TheHeaderShowsNameLevelCoinsAndAvatar()
        {
            PlayerPrefs.SetString("CrossyRoad_PlayerName", "Bob");
            // 8600 is past 8500, where level 6 starts in the bands test, so the header reads level
            // 6.
            PlayerPrefs.SetInt("CrossyRoad_Experience", 8600);
            PlayerPrefs.SetInt("CrossyRoad_GameCoin", 35);
            PlayerPrefs.SetString("CrossyRoad_CurrentHead", "h003");
            Reload();
            Assert.Equal("Bob", Play.Text("PlayerName"));
            Assert.Equal("等级：6", Play.Text("PlayerLevel"));
            Assert.Equal("金币：35", Play.Text("PlayerCoin"));
            Assert.Same(GameData.GetHead("h003").headSprite, Get<Image>("HeadImage").sprite);
        }

        [Fact]
        public void SkinsPreviewEquipAndBuyWithCoinsOnlyWhenThereAreEnough()
        {
            play.Click("NicknameConfirm");
            play.Click("SkinButton");
            play.Wait(0.1f);
            // Selecting a tile previews it without equipping: s03 shows SkinModel2 and hides
            // SkinModel0.
            play.Runner.Select("s03");
            Assert.True(Shown("SkinModel2") && !Shown("SkinModel0"));
            // This count is checked again after Escape and reopening, to make sure reopening the
            // panel adds no second child.
            Assert.Equal(1, Play.Go("SkinContent").transform.childCount);

            // A launch starts with 200 coins (the shop test sees 200 before paying), and the price
            // message for s02 names 200, so buying it leaves exactly 0.
            play.Click("s02");
            Assert.Contains("200", Message);
            // Cancel must leave s02 unowned; only Sure buys and equips it.
            play.Click("MessageBoxCancel");
            Assert.False(GameData.CheckRoleIsOwner("s02"));
            play.Click("s02");
            play.Click("MessageBoxSure");
            Assert.Equal(0, GameData.GameCoin);
            Assert.Equal("s02", GameData.CurrentRole);
            Assert.Equal("金币：0", Play.Text("PlayerCoin"));
            Assert.Contains("使用中", Get<SkinItemUI>("s02").nameTxt.text);

            // With 0 coins the purchase of s04 leads to the not-enough-coins prompt, and its Sure
            // opens the shop without buying anything.
            play.Click("s04");
            play.Click("MessageBoxSure");
            play.Wait(0.2f);
            Assert.Equal("金币不足，是否前往金币商店？", Message);
            play.Click("MessageBoxSure");
            play.Wait(0.3f);
            Assert.True(Shown("Shop"));
            Assert.False(GameData.CheckRoleIsOwner("s04"));
            Assert.Equal(0, GameData.GameCoin);

            play.Key("Escape");
            play.Click("SkinButton");
            Assert.Equal(1, Play.Go("SkinContent").transform.childCount);
            // s01 is equipped by a plain click, so it is owned from the start; s06 stays
            // non-interactable.
            play.Click("s01");
            Assert.Equal("s01", GameData.CurrentRole);
            Assert.False(Get<Button>("s06").interactable);
            Play.NoExceptions();
        }

        [Fact]
        public void AvatarsEquipOnlyOwnedOnes()
        {
            PlayerPrefs.SetString("CrossyRoad_PlayerName", "Bob");
            // Only h001 and h003 are owned, and h001 is the current avatar before any click.
            PlayerPrefs.SetString("CrossyRoad_HeadOwner", "h001,h003");
            Reload();
            play.Click("HeadButton");
            play.Wait(0.1f);
            // Clicking the unowned h002 keeps h001 and shows the HeadNotGet notice.
            play.Click("h002");
            Assert.Equal("h001", GameData.CurrentHead);
            Assert.True(Shown("HeadNotGet"));
            play.Click("h003");
            Assert.Equal("h003", GameData.CurrentHead);
            Assert.Same(GameData.GetHead("h003").headSprite, Get<Image>("HeadImage").sprite);
            Assert.Contains("使用中", Get<SkinItemUI>("h003").nameTxt.text);
            Assert.DoesNotContain("使用中", Get<SkinItemUI>("h001").nameTxt.text);
        }

        [Fact]
        public void ALuckyBoxOpensByItselfOrOnSpaceGrantsARewardAndIsUsedUp()
        {
            PlayerPrefs.SetString("CrossyRoad_PlayerName", "Bob");
            // Six saved boxes give six BoxUI tiles numbered 1 to 6; ordering the one-digit numbers
            // as strings is enough for the comparison.
            PlayerPrefs.SetInt("CrossyRoad_BoxCount", 6);
            Reload();
            play.Click("LuckyBoxesButton");
            play.Wait(0.2f);
            Assert.Equal(new[] { "1", "2", "3", "4", "5", "6" }, Object.FindObjectsOfType<BoxUI>().Select(b => b.numberTxt.text).OrderBy(t => t));
            play.Runner.Select("Box1");
            Assert.False(Shown("BoxUp"));
            Assert.True(Shown("BoxDown"));

            var before = Owned();
            play.Click("Box1");
            // The box count stays at 6 for the first 4 s of the opening and has dropped to 5 by
            // 4.6 s, with a reward taken by then.
            play.Wait(4f);
            Assert.Equal(6, GameData.BoxCount);
            play.Wait(0.6f);
            Assert.Equal(5, GameData.BoxCount);
            Assert.NotEqual(before, Owned());
            // 4.1 s later the draw panel has closed and one tile is gone.
            play.Wait(4.1f);
            Assert.False(Shown("MenuLuckyDraw"));
            Assert.Equal(5, Object.FindObjectsOfType<BoxUI>().Length);

            // With the saved count at 1, Space opens the box at once and the count reaches 0; with
            // no boxes left, the screen returns to the main menu 4.1 s later.
            PlayerPrefs.SetInt("CrossyRoad_BoxCount", 1);
            play.Click("Box1");
            play.Key("Space");
            Assert.Equal(0, GameData.BoxCount);
            play.Wait(4.1f);
            Assert.True(Shown("MainMenu"));
            Play.NoExceptions();
        }

        [Fact]
        public void AShopPurchaseAddsCoinsOnlyWhenPaid()
        {
            play.Click("NicknameConfirm");
            play.Click("ShopButton");
            // ShopItem2 is the 600-coin pack. A click with no paid answer fails and keeps the
            // starting 200.
            Assert.Equal("600金币", Play.Text("ShopCount2"));
            play.Click("ShopItem2");
            Assert.Equal("购买失败！", Message);
            Assert.Equal(200, GameData.GameCoin);
            play.Click("MessageBoxSure");
            // Makes the next payment report success, so the same click now adds 600: 200 + 600 =
            // 800.
            AndroidSDKManager.AnswerNextPaidForTest();
            play.Click("ShopItem2");
            Assert.Equal("成功购买600金币！", Message);
            Assert.Equal(800, GameData.GameCoin);
        }

        [Fact]
        public void BoostsAreFreeTheFirstRoundThenCostFiftyCoinsAfterAConfirm()
        {
            StartRound();
            // The first round gets both boosts without asking.
            Assert.True(Ctrl.boughtShiled && Ctrl.boughtDoubleEXP);
            Assert.True(Shown("Shield") && Shown("ShieldBuff") && Shown("DoubleEXPBuff"));

            // After saving 60 coins and reloading into Game, the boosts are no longer free and
            // cost 50 each.
            PlayerPrefs.SetInt("CrossyRoad_GameCoin", 60);
            Reload("Game");
            play.Wait(0.1f);
            Assert.False(Ctrl.boughtShiled || Ctrl.boughtDoubleEXP);
            Assert.Equal("50金币购买", Play.Text("ShieldPrice"));
            play.Click("BuyShield");
            play.Click("MessageBoxSure");
            // 60 − 50 leaves 10, and the shield button is disabled once the shield is bought.
            Assert.Equal(10, GameData.GameCoin);
            Assert.True(Ctrl.boughtShiled && Shown("Shield"));
            Assert.False(Get<Button>("BuyShield").interactable);
            // 10 coins is short of 50, so double EXP leads to the not-enough prompt and then to
            // the shop opened from the game.
            play.Click("BuyDoubleEXP");
            play.Click("MessageBoxSure");
            Assert.Equal("金币不足，是否前往金币商店？", Message);
            Assert.False(Ctrl.boughtDoubleEXP);
            play.Click("MessageBoxSure");
            play.Wait(0.3f);
            Assert.True(Shown("Shop") && Shown("ShopFromGameBack"));
            // Escape from a shop opened this way returns to the buy panel before the round.
            play.Key("Escape");
            Assert.True(Shown("StartBuy"));
            Play.NoExceptions();
        }

        [Fact]
        public void TheRunHopsOnGrassIsBlockedByTreesAndRidesLogs()
        {
            StartRound();
            Assert.True(Ctrl.gameState.CheckIsInGame());
            // Space, RightArrow, Space from the start leaves the hero at x 2, z −1, and the
            // distance counter shows x with three digits.
            Hop();
            Hop("RightArrow");
            Hop();
            Assert.Equal(new Vector3(2, 0.5f, -1), Hero.transform.position);
            Assert.Equal("002", Play.Text("Distance"));
            for (int i = 0; i < 3; i++) Hop("RightArrow");
            // Three more RightArrows reach z −4, and the fourth leaves z at −4.
            Hop("RightArrow");
            Assert.Equal(-4f, Hero.transform.position.z);

            // The hero is placed just before the first water run, and a log from the vehicle pool
            // is laid on that lane at z 1 so that the next hop lands on it.
            int x = BeforeLane(Road.RoadType.Water);
            var log = RoadsManager.Instance.vehiclePool.Pop(true);
            log.InitWater(new Vector3(x + 1, 0, 1), 3f);
            Hop();
            Assert.Equal("Wood", Hero.standingWood.name);
            Assert.False(Hero.isDead);
            float z = Hero.transform.position.z;
            play.Wait(0.5f);
            // The log carries the hero more than one unit towards −z within 0.5 s, and within 3
            // more seconds the ride ends in death.
            Assert.True(Hero.transform.position.z < z - 1);
            play.Wait(3f);
            Assert.True(Hero.isDead);
            Play.NoExceptions();
        }

        [Fact]
        public void LanesAheadKeepComingAndThoseFarBehindGoBack()
        {
            // A second launch with seed 82 goes straight into the Game scene; its Play is not
            // kept, and the test reads RoadsManager.Instance directly.
            Launch(82, "Game");
            var roads = RoadsManager.Instance;
            // No obstacle may stand on the start row, z 0, at x ≥ 0.
            Assert.DoesNotContain(roads.obstaclePool.UsingList, o => o.transform.position.z == 0 && o.transform.position.x >= 0);
            // With this seed a tree fell on the start row, at x 5: it went back with its model off.
            Assert.All(roads.obstacleParent.GetComponentsInChildren<CrossyRoad.Obstacle>(true).Where(o => !o.gameObject.activeSelf),
                o => Assert.DoesNotContain(o.modelObjs, m => m.activeSelf));
            // Each of the 60 steps moves the camera target one lane forward and updates the roads
            // by hand.
            for (int step = 0; step < 60; step++)
            {
                Hero.camTarget.localPosition += Vector3.right;
                roads.UpdateRoads();
                var xs = roads.roadPool.UsingList.Select(r => (int)r.transform.position.x).OrderBy(v => v).ToList();
                // The lanes in use must have consecutive whole x values, with at least 7 ahead of
                // the camera target and at most 17 behind it.
                Assert.Equal(Enumerable.Range(xs[0], xs.Count), xs);
                Assert.True(xs[xs.Count - 1] - Hero.camTarget.localPosition.x >= 7);
                Assert.True(Hero.camTarget.localPosition.x - xs[0] <= 17);
                // Every grass lane keeps exactly 6 obstacles at |z| ≥ 5, whatever stands between
                // them.
                foreach (var grass in roads.roadPool.UsingList.Where(r => r.roadType == Road.RoadType.Grass))
                    Assert.Equal(6, roads.obstaclePool.UsingList.Count(o => o.transform.position.x == grass.transform.position.x && Mathf.Abs(o.transform.position.z) >= 5));
            }
        }

        Vehicle CarTowardsPlayer(float dz)
        {
            // The car is placed in the hero's lane at 0.5 below the hero's y and dz units away
            // along z; in both shield tests, with dz 2 and −2, it reaches the hero within 0.6 s.
            var car = RoadsManager.Instance.vehiclePool.Pop(true);
            car.Init(0, Hero.transform.position + new Vector3(0, -0.5f, dz), 5f);
            return car;
        }

        [Fact]
        public void TheShieldAbsorbsOneHitAndTheNextCarFlattensThePlayer()
        {
            StartRound();
            Hop();
            // The first hit only takes the shield: the model hides and the rigidbody turns
            // kinematic while boughtShiled stays set, and 1.6 s later all three effects have
            // ended.
            CarTowardsPlayer(2);
            play.Wait(0.6f);
            Assert.False(Hero.isDead);
            Assert.False(Shown("Shield"));
            Assert.True(Ctrl.boughtShiled && Hero.rigidbody.isKinematic);
            play.Wait(1.6f);
            Assert.False(Ctrl.boughtShiled || Shown("ShieldBuff") || Hero.rigidbody.isKinematic);

            // Without the shield the next car kills the hero and flattens it to a y scale under
            // 0.01; the revive panel shows only after about 2 s.
            CarTowardsPlayer(-2);
            play.Wait(0.6f);
            Assert.True(Hero.isDead);
            Assert.True(Hero.transform.localScale.y < 0.01f);
            Assert.False(Shown("Resurgence"));
            play.Wait(2f);
            Assert.True(Shown("Resurgence"));
            Play.NoExceptions();
        }

        [Fact]
        public void HoppingIntoACarsSideCarriesThePlayerOff()
        {
            StartRound();
            // Removes the free shield of the first round so that the collision kills.
            Hero.RemoveShield();
            Hop();
            var car = CarTowardsPlayer(0);
            // Moving the car one unit along x puts it in the lane the next hop lands on.
            car.transform.position += Vector3.right;
            Hop();
            Assert.True(Hero.isDead);
            // woodStandPoint is reparented to the car, so the dead hero rides along; 0.5 s later
            // its z matches the car's to 0 decimal places.
            Assert.Same(car.transform, Hero.woodStandPoint.parent);
            play.Wait(0.5f);
            Assert.Equal(car.transform.position.z, Hero.transform.position.z, 0);
        }

        [Fact]
        public void JumpingIntoWaterWithNoLogDrowns()
        {
            StartRound();
            // With no log placed, the hop onto water drowns the hero: the animal model hides, and
            // exactly one WaterBurst particle system exists.
            BeforeLane(Road.RoadType.Water);
            Hop();
            Assert.True(Hero.isDead);
            Assert.False(Hero.modelObjs[Hero.currentAnimal].activeSelf);
            Assert.Single(Object.FindObjectsOfType<ParticleSystem>(), p => p.name.StartsWith("WaterBurst"));
        }

        [Fact]
        public void FallingBehindSendsTheUfoAndAfterAReviveItCanHappenAgain()
        {
            StartRound();
            Hop();
            // Standing still, the hero is alive after 15 s; the UFO has shown by 18 s, and the
            // hero is dead by 21.5 s.
            play.Wait(15f);
            Assert.False(Hero.isDead);
            play.Wait(3f);
            Assert.True(Shown("UFO"));
            play.Wait(3.5f);
            Assert.True(Hero.isDead);
            Assert.False(Hero.modelObjs[Hero.currentAnimal].activeSelf);
            Assert.True(Shown("Resurgence"));
            Assert.Equal("免费复活", Play.Text("RevivePrice"));
            // The first revive is free and also sends the UFO away; after another hop, 25 s of
            // standing still brings the revive panel back.
            play.Click("ReviveButton");
            Assert.False(Shown("UFO"));
            Assert.False(Hero.isDead);
            Assert.True(Hero.modelObjs[Hero.currentAnimal].activeSelf);
            Hop();
            play.Wait(25f);
            Assert.True(Shown("Resurgence"));
            Play.NoExceptions();
        }

        [Fact]
        public void ReviveIsFreeThenTwentyCoinsThenPaidAndUnpaidDoesNothing()
        {
            StartRound();
            // Three losses in a row show the price steps: free, then 20 coins (200 → 180), then a
            // paid revive.
            LoseBySides();
            play.Click("ReviveButton");
            Assert.False(Hero.isDead);
            LoseBySides();
            Assert.Equal("花费20金币复活", Play.Text("RevivePrice"));
            play.Click("ReviveButton");
            play.Click("MessageBoxSure");
            Assert.Equal(180, GameData.GameCoin);
            Assert.False(Hero.isDead);
            LoseBySides();
            Assert.Equal("花费1元复活", Play.Text("RevivePrice"));
            // No paid answer was arranged, so the paid revive does nothing: the hero stays dead
            // and the coins stay at 180.
            play.Click("ReviveButton");
            play.Wait(1f);
            Assert.True(Hero.isDead && Shown("Resurgence"));
            Assert.Equal(180, GameData.GameCoin);
            Play.NoExceptions();
        }

        [Fact]
        public void EscapePausesTakesNoHopAndResumes()
        {
            StartRound();
            Hop();
            play.Key("Escape");
            // Escape sets the time scale to 0 and shows the pause panel, and the camera target
            // stays put for the whole 1 s wait.
            Assert.Equal(0f, Time.timeScale);
            Assert.True(Shown("Pause"));
            var x = Hero.camTarget.position.x;
            play.Wait(1f);
            Assert.Equal(x, Hero.camTarget.position.x);
            // Space must not start a hop while the game is paused.
            play.Key("Space");
            Assert.False(Hero.isJumping);
            // Fire2 resumes at time scale 1 and shows GameTip instead of the pause panel.
            play.Key("Fire2");
            Assert.Equal(1f, Time.timeScale);
            Assert.True(Shown("GameTip") && !Shown("Pause"));
        }

        [Fact]
        public void ARunPast100SavesTheBestGivesARedPacketThenFillsTheBarWithALevelUpAndALuckyDraw()
        {
            StartRound();
            Hop();
            // The hero is placed at x 120 and z 8, off to the side like LoseBySides, so the run
            // ends at 120.
            Hero.transform.position = new Vector3(120, 0.5f, 8);
            play.Wait(2.1f);
            var before = Owned();
            play.Click("GiveUpButton");
            // Giving up saves the best of 120 and raises the lowercase experience from 0 to 2400
            // at once; the red packet shows instead of the revive panel while time is stopped.
            Assert.Equal(120, PlayerPrefs.GetInt("CrossyRoad_Best"));
            Assert.Equal(2400, GameData.experience);
            Assert.True(Shown("RedPacket") && !Shown("Resurgence"));
            Assert.Equal(0f, Time.timeScale);
            // Space opens the packet and grants a reward.
            play.Key("Space");
            Assert.NotEqual(before, Owned());
            // The result screen follows within 4.1 s at normal time. 2400 passes 1500, where level
            // 1 starts, so a level-up to 1 shows, then a lucky draw with one box.
            WaitUntil(() => Shown("GameBalance"), 4.1f);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal("奔跑的距离：120步", Play.Text("ResultScore"));
            WaitUntil(() => Shown("Upgrade"), 5f);
            Assert.Equal("1", Play.Text("UpgradeLevel"));
            WaitUntil(() => Shown("GameLuckyDraw"), 3.1f);
            Assert.False(Shown("Upgrade"));
            Assert.Equal(1, GameData.BoxCount);
            // 12 s later the box has been used, Experience has caught up with 2400, and
            // ReplayButton is the selected object.
            play.Wait(12f);
            Assert.Equal(0, GameData.BoxCount);
            Assert.Equal(2400, GameData.Experience);
            Assert.Equal("1", Play.Text("ResultLevel"));
            Assert.Equal("ReplayButton", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
            Play.NoExceptions();
        }

        [Fact]
        public void TheBarStopsAtATargetJustBelowTheNextLevelWithNoLevelUp()
        {
            // 1197 plus the 300 this 15-step run adds gives 1497, three short of 1500 where level
            // 1 starts, so the bar stops with no level-up and no box.
            PlayerPrefs.SetInt("CrossyRoad_Experience", 1197);
            StartRound();
            Hop();
            Hero.transform.position = new Vector3(15, 0.5f, 0);
            LoseBySides();
            play.Click("GiveUpButton");
            Assert.Equal(1497, GameData.experience);
            play.Wait(8f);
            Assert.Equal(1497, GameData.Experience);
            Assert.Equal("0", Play.Text("ResultLevel"));
            Assert.Equal(0, GameData.BoxCount);
        }

        [Fact]
        public void AnOwnedRoleFromTheRedPacketTurnsIntoCoinsWhileTheGameIsPaused()
        {
            StartRound();
            // No hop is made here: the packet still shows for a run placed at x 100, but no best
            // is saved.
            Hero.transform.position = new Vector3(100, 0.5f, 8);
            play.Wait(2.1f);
            play.Click("GiveUpButton");
            Assert.True(Shown("RedPacket"));
            Assert.False(PlayerPrefs.HasKey("CrossyRoad_Best"));
            var tile = Get<SkinItemUI>("PacketReward");
            // s01 is owned from the start, so the tile turns it into coins: 1.5 s later, with time
            // still stopped, it reads 10 coins and its lock is hidden.
            tile.SetRoleInLuckyDraw(GameData.GetRole("s01"));
            play.Wait(1.5f);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal("<color=#17BEF7FF>金币：10</color>", tile.nameTxt.text);
            Assert.False(tile.lockObj.activeSelf);
        }

        [Fact]
        public void TheResultScreenLeadsToAReplayTheLevelSelectOrTheMainMenu()
        {
            StartRound();
            Hop();
            Hero.transform.position = new Vector3(14, 0.5f, 0);
            LoseBySides();
            play.Click("GiveUpButton");
            // 14 steps add 200 here, twice the 100 that GetGameExperience(14, false) gives in the
            // bands test.
            Assert.Equal(200, GameData.experience);
            // Replay keeps the experience and returns to the buy panel; the next two rounds leave
            // by the level select and by the main menu.
            play.Click("ReplayButton");
            play.Wait(0.1f);
            Assert.Equal(200, GameData.Experience);
            Assert.True(Shown("StartBuy"));

            play.Click("StartGameButton");
            LoseBySides();
            play.Click("GiveUpButton");
            play.Click("ResultSelectLevel");
            play.Wait(0.1f);
            Assert.True(Shown("SelectLevel"));
            play.Key("Escape");
            Assert.True(Shown("MainMenu"));

            play.Click("StartButton");
            play.Click("StartGameButton");
            LoseBySides();
            play.Click("GiveUpButton");
            play.Click("ResultMainMenu");
            play.Wait(0.1f);
            // Leaving by the main menu removes the Game objects, and Fire2 then acts as back from
            // the skin panel.
            Assert.True(Shown("MainMenu") && !Shown("Game"));
            play.Click("SkinButton");
            play.Key("Fire2");
            Assert.True(Shown("MainMenu"));
            Play.NoExceptions();
        }

        [Fact]
        public void TheMenuTrainPassesWithItsLightAndCloudsDrift()
        {
            // Within 10 s the train light turns on while the cloud drifts towards −x; 1.5 s later
            // the train is between x −19 and 39, and 1 s after that the light is off.
            var light = Object.FindObjectOfType<MenuAnimation>().trainLight;
            var cloud = Play.Go("Cloud1").transform;
            float x = cloud.localPosition.x;
            WaitUntil(() => light.enabled, 10f);
            Assert.True(cloud.localPosition.x < x);
            play.Wait(1.5f);
            Assert.InRange(Play.Go("MenuTrain").transform.localPosition.x, -19f, 39f);
            play.Wait(1f);
            Assert.False(light.enabled);
        }

        [Fact]
        public void ExperienceAndLevelsFollowTheirBands()
        {
            Assert.Equal(0, GameData.GetGameExperience(9, true));
            Assert.Equal(100, GameData.GetGameExperience(14, false));
            Assert.Equal(500, GameData.GetGameExperience(27, true));
            // In every pair shown, GetUpgradeExperience(n) is the lowest experience of level n:
            // 1500 starts level 1, 7500 level 5, 8500 level 6, 18500 level 16 and 19000 level 17.
            // So 8499 is still level 5 and 18999 still level 16.
            Assert.Equal(new[] { 0, 1, 5, 5, 6, 16, 17 }, new[] { 1499, 1500, 7500, 8499, 8500, 18999, 19200 }.Select(GameData.GetLevelByExperience));
            Assert.Equal(new[] { 7500, 8500, 18500, 19000 }, new[] { 5, 6, 16, 17 }.Select(GameData.GetUpgradeExperience));
        }
    }
}
