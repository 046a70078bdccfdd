/*
 * Plays Snaker from the first-launch nickname prompt through the menu pages, a match in each game
 * mode, the prop, revive, shop and reward dialogs, and the enemy behaviour trees. Shown treats a
 * UI group key as displayed when some UIGroupManager has a group with that key whose objects are
 * all active in the hierarchy; a group with no objects counts as shown. Match follows the mode
 * page: it accepts the nickname, sets the static game mode, loads the Game level through
 * GameManager, and closes the prop panel outside endless mode. Tests reach the match through the
 * GameController, PlayerSnaker and EnemySnaker singletons and the item spawner's pool, placing
 * items and snakes by hand instead of steering to them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BraroZa;
using Host;
using Snaker;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Mode = Snaker.GameController.GameMode;
using State = PublicDefinitions.GameStateClass.GameState;

namespace Games.Tests
{
    using GameController = global::Snaker.GameController;

    public class SnakerTests
    {
        const string GameScene = "SnakerTournamentPurchase_Game";
        readonly Play play = new Play("Snaker");

        static GameController Gc { get { return GameController.Instance; } }
        static PlayerSnaker Player { get { return PlayerSnaker.Instance; } }
        /// <summary>
        /// The first enemy still alive; First throws once every enemy is dead.
        /// </summary>
        static EnemySnaker Enemy { get { return Gc.enemySpawner.enemySnakerList.First(e => e.isAlive); } }

        static bool Shown(string key)
        {
            return UnityEngine.Object.FindObjectsOfType<UIGroupManager>().Any(m => m.myUIGroupsList.Any(g => g.key == key && g.objects.All(o => o.activeInHierarchy)));
        }

        /// <summary>First launch: takes the nickname offered.</summary>
        void Named()
        {
            play.Click("Confirm");
            play.Wait(0.2f);
        }

        /// <summary>Starts a match as the mode page does and, outside endless, closes the prop panel.</summary>
        void Match(Mode mode)
        {
            Named();
            GameController.gameMode = mode;
            GameManager.Instance.LoadLevel("Game");
            play.Wait(0.1f);
            if (mode != Mode.ENDLESS) play.Click("Close");
            play.Wait(0.5f);
        }

        /// <summary>Puts a pooled item of that kind just ahead of the player's head, as the spawner places them.</summary>
        void Eat(Item.ItemState state)
        {
            // Pop(true) takes an item from the spawner's pool, and Init gives it its kind before
            // it is moved. The 0.1 s wait lets the head reach it before the score is read.
            var item = Gc.itemSpawner.itemPool.Pop(true);
            item.Init(state);
            item.transform.position = Player.transform.position + Player.transform.up;
            play.Wait(0.1f);
        }

        /// <summary>Circles near the middle, safe from bodies, so that the match runs on.</summary>
        void KeepAlive()
        {
            // The 0.3 axis value keeps the player turning and stays set until a test changes it.
            Player.reviveUnbeatable = true;
            Input.SetAxis("Horizontal", 0.3f);
        }

        void HitEdge()
        {
            // x 85.5 is used as a spot past the arena edge. After 1.2 s the player is dead and the
            // revive dialog is up, which the revive test relies on.
            Player.transform.position = new Vector3(85.5f, 0, 0);
            play.Wait(1.2f);
        }

        [Fact]
        public void FirstLaunchAsksANicknameAndTheMenuPagesOpenAndGoBack()
        {
            Assert.True(Shown("Nickname"));
            var offered = Play.Text("NicknameText");
            // The offered nickname must be one of the lines of Resources/name.txt beside the test
            // binaries.
            Assert.Contains(offered, System.IO.File.ReadAllLines(System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", "name.txt")));
            play.Click("Confirm");
            Assert.Equal(offered, GameData.PlayerName);
            // Confirming stores the nickname, and on a first launch the energy label shows 10.
            Assert.Equal("体力：10", Play.Text("strengthTxt"));
            Assert.False(Shown("Nickname"));
            Assert.Null(Play.Go("LuckyBoxes"));

            // Each of four menu buttons opens its page, with Start opening SelectLevel, and Escape
            // returns to MainMenu.
            foreach (var page in new[] { "Skin", "Head", "Shop", "Start" })
            {
                play.Click(page);
                Assert.True(Shown(page == "Start" ? "SelectLevel" : page));
                play.Key("Escape");
                Assert.True(Shown("MainMenu"));
            }
            Play.NoExceptions();
        }

        [Fact]
        public void ANewDayRefillsEnergyToTenAndOnlyThen()
        {
            Named();
            GameData.Strength = 3;
            // The day check runs at game start, so a new Runner is built after the values change.
            // With yesterday's login, energy 3 becomes 10 and the login is stamped today. A second
            // start on the same day leaves 3.
            GameData.LastLoginTime = DateTime.Today.AddDays(-1).ToString();
            new Runner("Snaker", 1);
            Assert.Equal(10f, GameData.Strength);
            Assert.Equal(DateTime.Today.ToString(), GameData.LastLoginTime);
            GameData.Strength = 3;
            new Runner("Snaker", 1);
            Assert.Equal(3f, GameData.Strength);
        }

        [Fact]
        public void TheModePagesTurnWithTheArrowsTellEachRuleAndStartTheModeInTheMiddle()
        {
            Named();
            var audio = AudioManager.Instance;
            play.Click("Start");
            Assert.Equal("新手模式：无经验加成。", Play.Text("InstructionText"));
            // With OK selected, RightArrow turns to the next mode page, and after the 0.6 s turn
            // the instruction panel is gone. OK on that page shows Chapter2 with its rule.
            play.Runner.Select("OK");
            play.Key("RightArrow");
            play.Wait(0.6f);
            Assert.Null(Play.Go("Instruction"));
            play.Click("OK");
            Assert.True(Shown("Chapter2"));
            Assert.Equal("限时竞赛：3分钟内分数最高的玩家获胜。", Play.Text("InstructionText"));
            play.Runner.Select("OK");
            play.Key("RightArrow");
            play.Wait(0.6f);
            Assert.Equal("高分竞赛：先获得800分的玩家获胜。", Play.Text("InstructionText"));
            // Escape from a rule goes back to SelectLevel. Left then OK shows another mode's rule.
            play.Key("Escape");
            Assert.True(Shown("SelectLevel"));
            play.Click("Left");
            play.Wait(0.6f);
            play.Click("OK");
            Assert.Equal("欢乐模式：财神爷会突然出现派送红包，快去抢吧。", Play.Text("InstructionText"));
            // Right then OK starts the mode, which here is SURVIVAL, in the game scene.
            play.Click("Right");
            play.Click("OK");
            play.Wait(0.1f);
            Assert.Equal(GameScene, Engine.ActiveScene);
            Assert.Equal(Mode.SURVIVAL, GameController.gameMode);
            // AudioManager and AndroidSDKManager carry over the scene load as single instances,
            // and the music switches to "gameMusic". Starting costs one energy, 10 to 9.
            Assert.Same(audio, Play.Find<AudioManager>());
            Assert.Single(UnityEngine.Object.FindObjectsOfType<AudioManager>());
            Assert.Single(UnityEngine.Object.FindObjectsOfType<AndroidSDKManager>());
            Assert.Equal("gameMusic", audio.musicAS.clip.name);
            Assert.True(Shown("Prop"));
            Assert.Equal(9f, GameData.Strength);
            Play.NoExceptions();
        }

        [Fact]
        public void ThePlayerSteersBoostsAndGrowsByWhatItEatsWithTheHudFollowing()
        {
            Match(Mode.TIME);
            // Time mode spawns nine enemies plus the player, who starts with 10 body segments.
            Assert.Equal(10, Gc.enemySpawner.enemySnakerList.Count + 1);
            Assert.Equal(10, Player.bodyList.Count);
            // Half a second of full right steering turns the head to face right, with up.x above
            // 0.9.
            Input.SetAxis("Horizontal", 1);
            play.Wait(0.5f);
            Input.SetAxis("Horizontal", 0);
            Assert.True(Player.transform.up.x > 0.9f);
            // The free double-length prop doubles food: 1 for food, 3 for a dropped body piece.
            int score = Player.score;
            Eat(Item.ItemState.FOOD);
            // Food gives 1 and a body piece 3, each doubled: +2, then +6, for +8 in all.
            Assert.Equal(score + 2, Player.score);
            Eat(Item.ItemState.BODY_DIE);
            Assert.Equal(score + 8, Player.score);
            while (Player.score < 120) Eat(Item.ItemState.BODY_DIE);
            // Body length follows the score at one segment per 10 points above 10; for example,
            // 120 points give (120 - 10) / 10 = 11 segments.
            Assert.Equal((Player.score - 10) / 10, Player.bodyList.Count);
            Assert.Equal("长度: " + Player.score, Play.Text("Length"));
            score = Player.score;
            // With no food in its way, only the boost's drain changes the score.
            Gc.itemSpawner.ReduceFood(Gc.itemSpawner.itemPool.UsingList.Count(i => i.itemState == Item.ItemState.FOOD));

            // Space boosts the speed to 30 from 10 for less than 2.5 s and drains about 8 to 12
            // points over the boost.
            play.Key("Space");
            play.Wait(0.5f);
            Assert.Equal(30f, Player.moveSpeed);
            play.Wait(2f);
            Assert.Equal(10f, Player.moveSpeed);
            Assert.InRange(Player.score, score - 12, score - 8);
            // The camera follows the head within a unit in x and y. gameTime between 176 and 177.5
            // means about 2.5 to 4 s of the three minutes have run. The FPS label is parsed in the
            // invariant culture and must be near 60.
            Assert.True(((Vector2)(Camera.main.transform.position - Player.transform.position)).magnitude < 1f);
            Assert.InRange(Gc.gameTime, 176f, 177.5f);
            Assert.StartsWith("02:5", Play.Text("Time"));
            Assert.InRange(float.Parse(Play.Text("FPS"), System.Globalization.CultureInfo.InvariantCulture), 59f, 61f);
            // Regrown from no body at all, each new segment still follows the one before it.
            Player.ReduceFood(Player.score);
            Player.AddFood(40);
            Assert.Same(Player.bodyList[1], Player.bodyList[2].targetItem);
            Play.NoExceptions();
        }

        [Fact]
        public void ALeaderboardListsTheTenSnakesHighestFirstWithThePlayerInRed()
        {
            Match(Mode.ENDLESS);
            // The HUD's ten rank rows are read by path, and their scores must already be in
            // descending order. 500 more points put the player at rank 1, with only that name in
            // red.
            var scores = Enumerable.Range(1, 10).Select(i => int.Parse(Play.Text("Canvas/UIManager/HUD/Rank" + i + "/Score"))).ToList();
            Assert.Equal(scores.OrderByDescending(s => s), scores);
            Player.SendMessage("AddFood", 500);
            Assert.Equal(Player.snakerName, Play.Text("Canvas/UIManager/HUD/Rank1/Name"));
            Assert.Equal(Color.red, GameObject.Find("Canvas/UIManager/HUD/Rank1/Name").GetComponent<Text>().color);
            Assert.NotEqual(Color.red, GameObject.Find("Canvas/UIManager/HUD/Rank2/Name").GetComponent<Text>().color);
            // A tie goes behind the snake already holding that score.
            var enemy = Enemy;
            // With equal scores, UpdateHighBoard puts the enemy at index 1, behind the player at
            // 0.
            enemy.score = Player.score;
            Gc.UpdateHighBoard(enemy);
            Assert.Equal(1, Gc.snakerScoreList.IndexOf(enemy));
        }

        [Fact]
        public void AHeadOnTheBodyOfAnotherSnakeKillsItAndOnlyThePlayersBodyCountsAKill()
        {
            Match(Mode.ENDLESS);
            var enemy = Enemy;
            // An enemy's head placed on the player's sixth segment kills it. Its body drops at
            // least one piece per segment plus one, and the kill counts because the body was the
            // player's.
            int pieces = Gc.itemSpawner.itemPool.UsingList.Count(i => i.itemState == Item.ItemState.BODY_DIE);
            int length = enemy.bodyList.Count;
            enemy.transform.position = Player.bodyList[5].transform.position;
            play.Wait(0.1f);
            Assert.False(enemy.isAlive);
            Assert.Equal(1, Gc.killCount);
            Assert.Equal("击杀: 1", Play.Text("Kills"));
            Assert.True(Gc.itemSpawner.itemPool.UsingList.Count(i => i.itemState == Item.ItemState.BODY_DIE) >= pieces + length + 1);

            // An enemy killed on another enemy's body dies, but the kill count stays at 1.
            var other = Enemy;
            var victim = Gc.enemySpawner.enemySnakerList.First(e => e.isAlive && e != other);
            victim.transform.position = other.bodyList[3].transform.position;
            play.Wait(0.1f);
            Assert.False(victim.isAlive);
            Assert.Equal(1, Gc.killCount);

            // The player's head on a body ends an endless match at once; items stand still after.
            Player.transform.position = Enemy.bodyList[3].transform.position;
            play.Wait(0.1f);
            Assert.False(Player.isAlive);
            Assert.Equal(State.GameOver, Gc.gameState.CurState);
            // Food put right ahead of a live enemy is still active a second after the game is
            // over.
            var food = Gc.itemSpawner.itemPool.Pop(true);
            food.Init(Item.ItemState.FOOD);
            food.transform.position = Enemy.transform.position + Enemy.transform.up;
            play.Wait(1f);
            Assert.True(food.gameObject.activeSelf);
            Assert.True(Shown("GameOver"));
            Play.NoExceptions();
        }

        [Fact]
        public void AnEnemysTreeGoesForTheNearestFoodAndOnceItAteItForTheNext()
        {
            Match(Mode.ENDLESS);
            KeepAlive();
            // The tree's shared target, as FindFood set it.
            var variables = typeof(BehaviorTree).GetField("variables", BindingFlags.NonPublic | BindingFlags.Instance);
            var target = (SharedTransform)((Dictionary<string, SharedVariable>)variables.GetValue(Enemy.GetComponent<BehaviorTree>()))["target"];
            var first = target.Value;
            Assert.Equal(Item.ItemState.FOOD, first.GetComponent<Item>().itemState);
            // FindFood runs again only once CloseToFood saw the food eaten by this snake and FoodEatenByOthers failed.
            for (int i = 0; i < 60 && target.Value == first; i++) play.Wait(0.05f);
            // After at most 60 polls of 0.05 s (3 s), the target must be a different item that can
            // still be eaten.
            Assert.NotSame(first, target.Value);
            Assert.True(target.Value.GetComponent<Item>().CanBeEaten());
        }

        [Fact]
        public void TheFoodTasksTellTheirTargetEatenByThisSnakeFromOneEatenByAnother()
        {
            Match(Mode.ENDLESS);
            var item = Gc.itemSpawner.itemPool.UsingList.First(i => i.itemState == Item.ItemState.FOOD);
            var me = Enemy;
            // Both tasks are built by hand around one food item and this enemy, sharing the same
            // SharedTransform objects, and OnUpdate is called directly. When the item is eaten by
            // this snake, CloseToFood succeeds and FoodEatenByOthers fails. When it is eaten by
            // the player, CloseToFood keeps running and FoodEatenByOthers succeeds.
            var close = new CloseToFood { target = new SharedTransform { Value = item.transform }, moveTrans = new SharedTransform { Value = me.transform } };
            var others = new FoodEatenByOthers { target = close.target, moveTrans = close.moveTrans };
            item.eatenBy = me;
            Assert.Equal(TaskStatus.Success, close.OnUpdate());
            Assert.Equal(TaskStatus.Failure, others.OnUpdate());
            item.eatenBy = Player;
            Assert.Equal(TaskStatus.Running, close.OnUpdate());
            Assert.Equal(TaskStatus.Success, others.OnUpdate());
        }

        [Fact]
        public void PropsAreFreeOnceThenCostFiftyCoinsAndTooFewCoinsOfferTheShop()
        {
            Named();
            // Both props start unowned and the player has 60 coins. Prop 0 shows a 50-coin price
            // and there is no Prop1 object. Buying prop 0 leaves 10 coins and turns it on. Prop 2
            // then cannot be bought, and accepting the offer opens the coin shop, from which
            // Escape returns to the game scene.
            GameData.DoubleExperience = 0;
            GameData.UnBeatableChance = 0;
            GameData.GameCoin = 60;
            GameController.gameMode = Mode.TIME;
            GameManager.Instance.LoadLevel("Game");
            play.Wait(0.1f);
            Assert.Equal("50金币", Play.Text("Prop0Text"));
            Assert.Null(Play.Go("Prop1"));
            play.Click("Prop0");
            Assert.Contains("经验双倍", Play.Text("Intro"));
            play.Click("Sure");
            Assert.Equal(10, GameData.GameCoin);
            Assert.Equal(1, GameData.DoubleExperience);
            Assert.Equal("已开启", Play.Text("Prop0Text"));
            Assert.Equal("金币：10", Play.Text("coinTxt"));
            Assert.Equal("normal", Play.Find<PropStateUI>().doubleExpImg.material.name);
            play.Click("Prop2");
            play.Click("Sure");
            Assert.Equal(0, GameData.UnBeatableChance);
            Assert.Equal("金币不足，是否前往金币商店？", Play.Text("Intro"));
            play.Click("Sure");
            play.Wait(0.4f);
            Assert.True(Shown("ShopFromGame"));
            play.Key("Escape");
            play.Wait(0.1f);
            Assert.Equal(GameScene, Engine.ActiveScene);
            Play.NoExceptions();
        }

        [Fact]
        public void TheFreeShieldSavesThePlayerFromOneBodyOnly()
        {
            Match(Mode.TIME);
            // The free shield survives one body hit without spending an unbeatable charge and is
            // gone 1.3 s later. The next body hit kills, and the revive dialog shows.
            Assert.NotNull(Player.protectionBall);
            Player.transform.position = Enemy.bodyList[3].transform.position;
            play.Wait(0.1f);
            Assert.True(Player.isAlive);
            Assert.Equal(0, GameData.UnBeatableChance);
            play.Wait(1.2f);
            Assert.True(Player.protectionBall == null);
            Player.transform.position = Enemy.bodyList[3].transform.position;
            play.Wait(1.2f);
            Assert.False(Player.isAlive);
            Assert.True(Shown("Revive"));
        }

        [Fact]
        public void PauseStopsTheMatchContinueGoesOnAndBackLeavesForTheModePage()
        {
            Match(Mode.TIME);
            play.Key("Escape");
            Assert.True(Shown("Pause"));
            // While paused, gameTime stays put; after Continue it counts down again.
            float time = Gc.gameTime;
            play.Wait(1f);
            Assert.Equal(time, Gc.gameTime);
            play.Click("Continue");
            Assert.True(Shown("Game"));
            play.Wait(1f);
            Assert.True(Gc.gameTime < time);
            play.Key("Escape");
            // Back in the pause dialog leaves for the mode page with Chapter2 shown and the time
            // scale back at 1.
            play.Click("Back");
            play.Wait(0.1f);
            Assert.True(Shown("Chapter2"));
            Assert.Equal(1f, Time.timeScale);
            Play.NoExceptions();
        }

        [Fact]
        public void ReviveIsFreeThenTwentyCoinsThenPaidAndGivingUpEndsTheMatch()
        {
            Match(Mode.TIME);
            // The first death offers a free revive, which restores the player with a score of 100.
            HitEdge();
            Assert.True(Shown("Free"));
            play.Click("Free");
            Assert.True(Player.isAlive);
            Assert.True(Shown("Game"));
            Assert.Equal(100, Player.score);

            // With 10 coins the coin revive is refused and its choice stays up. With 30 it
            // succeeds and leaves 10, so it costs 20.
            GameData.GameCoin = 10;
            HitEdge();
            play.Click("Coin");
            play.Click("Sure");
            Assert.Equal("金币不足", Play.Text("Intro"));
            Assert.True(Shown("Coin"));
            GameData.GameCoin = 30;
            play.Click("Sure");
            play.Click("Coin");
            play.Click("Sure");
            Assert.True(Player.isAlive);
            Assert.Equal(10, GameData.GameCoin);

            // The third revive goes to billing, which fails, so the player stays dead until GiveUp
            // ends the match.
            HitEdge();
            play.Click("RMB");
            Assert.Equal("购买失败！", Play.Text("Intro"));
            play.Click("Sure");
            Assert.False(Player.isAlive);
            play.Click("GiveUp");
            Assert.True(Shown("GameOver"));
            Play.NoExceptions();
        }

        [Fact]
        public void TheClockEndsATimedMatchAndTheWinnerGetsEachBonusDoubled()
        {
            Match(Mode.TIME);
            // 400 extra points put the player first, and setting gameTime to 0.1 s runs the clock
            // out within 0.2 s. The experience is 250, 150 and 500 doubled: 1800.
            Player.SendMessage("AddFood", 400);
            Gc.gameTime = 0.1f;
            play.Wait(0.2f);
            Assert.Equal("00:00", Gc.uiManager.gameTimeTxt.text);
            Assert.True(Shown("GameOver"));
            Assert.Equal(Player.snakerName, Play.Text("Canvas/UIManager/GameOver/Place1/nameTxt"));
            Assert.Equal("第 1 名", Play.Text("Canvas/UIManager/GameOver/Place1/rankTxt"));
            Assert.Equal((250 + 150 + 500) * 2, GameData.experience);
        }

        [Fact]
        public void EightHundredPointsEndAScoreMatchAndFiveBallsACompetition()
        {
            Match(Mode.SCORE);
            // 690 more points leave the player short of 800, and two doubled body pieces of 6
            // points each cross it and end the match.
            Player.SendMessage("AddFood", 690);
            Assert.True(Player.isAlive);
            Eat(Item.ItemState.BODY_DIE);
            Eat(Item.ItemState.BODY_DIE);
            Assert.False(Player.isAlive);
            Assert.True(Shown("GameOver"));

            // After leaving the result, a competition match is loaded the way Match does it, minus
            // the nickname step that is already done.
            play.Key("Space");
            play.Click("Back");
            GameController.gameMode = Mode.COMPETITION;
            GameManager.Instance.LoadLevel("Game");
            play.Wait(0.1f);
            play.Click("Close");
            play.Wait(0.5f);
            KeepAlive();
            // At 30.5 s exactly one ball is in play, and an arrow points to it. Putting the head
            // one unit behind it collects it and hides the arrow. Four more balls end the match
            // with at least the doubled 250 + 500 bonus.
            play.Wait(30.5f);
            var ball = Gc.itemSpawner.itemPool.UsingList.Single(i => i.itemState == Item.ItemState.BALL);
            Assert.True(Gc.itemSpawner.arrowTipObj.activeSelf);
            Player.transform.position = ball.transform.position - Player.transform.up;
            play.Wait(0.2f);
            Assert.Equal(1, Player.ballCount);
            Assert.False(Gc.itemSpawner.arrowTipObj.activeSelf);
            for (int i = 0; i < 4; i++) Eat(Item.ItemState.BALL);
            Assert.False(Player.isAlive);
            Assert.True(Shown("GameOver"));
            Assert.True(GameData.experience >= (250 + 500) * 2);
        }

        [Fact]
        public void InFreeForAllTheSnowKidDropsCandiesAndAGoldenOneIsARedPacket()
        {
            Match(Mode.FFA);
            KeepAlive();
            // In free-for-all at 30.5 s the snow kid exists and is either pointed to by the arrow
            // or within 8 units of the player. 4 s later a candy or a red packet is in play. A
            // silver item gives 10 points. A golden one opens the red packet over the game with
            // time stopped until Space opens it, and the packet closes 4.5 s later.
            play.Wait(30.5f);
            Assert.NotNull(Gc.itemSpawner.snowkidObj);
            Assert.True(Gc.itemSpawner.arrowTipObj.activeSelf || (Gc.itemSpawner.snowkidObj.transform.position - Player.transform.position).magnitude < 8);
            play.Wait(4f);
            Assert.Contains(Gc.itemSpawner.itemPool.UsingList, i => i.itemState == Item.ItemState.CANDY || i.itemState == Item.ItemState.REDPACKET);
            int score = Player.score;
            Eat(Item.ItemState.SILVER);
            Assert.Equal(score + 10, Player.score);
            Eat(Item.ItemState.GOLDEN);
            Assert.True(Shown("RedPacket"));
            Assert.True(Shown("Game"));
            Assert.Equal(0f, Time.timeScale);
            play.Key("Space");
            Assert.Equal("恭喜获得", Play.Text("BoxState"));
            play.Wait(4.5f);
            Assert.False(Shown("RedPacket"));
            Assert.Equal(1f, Time.timeScale);
            Assert.True(Player.isAlive);
            Play.NoExceptions();
        }

        [Fact]
        public void SurvivalFireKillsAHeadInABurningQuarterAndBurnsOffATailInOne()
        {
            Match(Mode.SURVIVAL);
            KeepAlive();
            // At 61.5 s the warning shows, and by 65 s two quarters burn. The player stops turning
            // and is put in one of them. An enemy with no rotation is put 20 units above the
            // other, so its body can trail into it. After 2.5 s that quarter shows the fire
            // sprite, the player is dead, and the enemy has lost tail score or died.
            play.Wait(61.5f);
            Assert.True(Gc.survivalController.warningImg.gameObject.activeSelf);
            play.Wait(3.5f);
            var burning = UnityEngine.Object.FindObjectsOfType<SurvivalArea>();
            Assert.Equal(2, burning.Length);
            Input.SetAxis("Horizontal", 0);
            Player.transform.position = burning[0].transform.position;
            var enemy = Enemy;
            enemy.transform.position = burning[1].transform.position + new Vector3(0, 20f, 0);
            enemy.transform.localEulerAngles = Vector3.zero;
            play.Wait(2.5f);
            Assert.Equal(GameManager.Instance.survivalFireSprite, burning[0].spriteRenderer.sprite);
            Assert.False(Player.isAlive);
            Assert.True(enemy.score < 10 * enemy.bodyList.Count + 20 || !enemy.isAlive);
            Assert.True(Shown("Revive"));
        }

        [Fact]
        public void SurvivalFireComesBackEachRoundAfterTheFirst()
        {
            Match(Mode.SURVIVAL);
            KeepAlive();
            // The first fire shows its two quarters at 63 s; the player circles in another.
            play.Wait(64f);
            // Of the four quarter centres at (±43, ±24.25), the first one not on fire takes the
            // player. 64 s later the warning is up again, and 3 s after that two quarters burn.
            Player.transform.position = new[] { new Vector3(-43f, 24.25f), new Vector3(43f, 24.25f), new Vector3(-43f, -24.25f), new Vector3(43f, -24.25f) }
                .First(p => !Gc.survivalController.HasSnakerFired(p));
            play.Wait(64f);
            Assert.True(Gc.survivalController.warningImg.gameObject.activeSelf);
            play.Wait(3f);
            Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<SurvivalArea>().Length);
        }

        [Fact]
        public void AThousandPointsOpenARedPacketBeforeTheRankingAndTheResultFillsExperienceUpALevel()
        {
            Match(Mode.TIME);
            // 1000 points and a clock run out open a red packet before the ranking. Submit opens
            // it for coins above 200 or a new skin or head.
            Player.SendMessage("AddFood", 1000);
            Gc.gameTime = 0.1f;
            play.Wait(0.2f);
            Assert.True(Shown("RedPacket"));
            play.Key("Submit");
            Assert.Equal("恭喜获得", Play.Text("BoxState"));
            play.Wait(4.5f);
            Assert.True(GameData.GameCoin > 200 || GameData.CheckIsNewGain("s0") || GameData.CheckIsNewGain("h00"));
            Assert.True(Shown("GameOver"));
            Assert.Equal("第 1 名", Play.Text("Canvas/UIManager/GameOver/Place1/rankTxt"));

            // Space on the ranking shows the balance with +1800 experience, then the upgrade to
            // level 1, then the lucky draw that adds one box.
            play.Key("Space");
            Assert.True(Shown("GameBalance"));
            Assert.Equal("+1800", Play.Text("addExperienceTxt"));
            play.Wait(4.5f);
            Assert.True(Shown("Upgrade"));
            Assert.Equal("1", Play.Text("Level"));
            play.Wait(3.5f);
            Assert.True(Shown("LuckyDraw"));
            Assert.Equal(1, GameData.BoxCount);
            play.Wait(6f);
            Assert.Equal(1800, GameData.Experience);
            // Level 1 takes 1500, so the bar shows the 300 beyond it: fillAmount × 1500 rounds to
            // 300.
            Assert.Equal(1800 - 1500, (int)Math.Round(Play.Find<GameBalanceUIManager>().experienceImg.fillAmount * 1500));
            // Replay resets double experience and brings the prop panel back.
            play.Click("Replay");
            play.Wait(0.1f);
            Assert.Equal(0, GameData.DoubleExperience);
            Assert.True(Shown("Prop"));
            Play.NoExceptions();
        }

        [Fact]
        public void ALuckyBoxOpensToAPrizeAndTheLastOneLeadsBackToTheMenu()
        {
            Named();
            // With two boxes, opening one leaves one, gives a prize and returns to the boxes.
            // Opening the last leaves none and ends on the main menu after 9.5 s.
            GameData.BoxCount = 2;
            GameManager.Instance.menuUIManager.LoadMainMenu();
            play.Click("LuckyBoxes");
            play.Wait(0.2f);
            play.Click("Box1");
            Assert.True(Shown("LuckyDraw"));
            play.Key("Space");
            Assert.Equal("恭喜获得", Play.Text("BoxState"));
            Assert.Equal(1, GameData.BoxCount);
            Assert.True(GameData.CheckIsNewGain("s0") || GameData.CheckIsNewGain("h00") || GameData.GameCoin > 200);
            play.Wait(4.5f);
            Assert.True(Shown("LuckyBoxes"));
            play.Click("Box1");
            play.Wait(9.5f);
            Assert.Equal(0, GameData.BoxCount);
            Assert.True(Shown("MainMenu"));
            Play.NoExceptions();
        }

        [Fact]
        public void SkinsSellForTheirQualityPriceOnlyWithEnoughCoinsAndOwnedOnesAreWornAsAreAvatars()
        {
            Named();
            // The player owns head h003 beforehand, and s01 is worn at start. s04 costs more than
            // the coins, while s02 costs all 200 and is worn on purchase. After that, s01 shows as
            // owned and a click wears it again. The unowned h002 leaves the head at h001, and the
            // owned h003 is worn at once.
            GameData.AddHead("h003");
            play.Click("Skin");
            play.Wait(0.1f);
            Assert.Equal("<color=#FF5232FF>使用中</color>", Play.Text("Canvas/UIManager/Skin/scrollRect/content/SkinRow(Clone)/s01/stateTxt"));
            play.Click("s04");
            play.Click("Sure");
            Assert.Equal("金币不足，是否前往金币商店？", Play.Text("Intro"));
            Assert.False(GameData.CheckSnakerIsOwner("s04"));
            play.Click("Cancel");
            play.Click("s02");
            play.Click("Sure");
            Assert.Equal(0, GameData.GameCoin);
            Assert.Equal("s02", GameData.CurrentSnaker);
            Assert.Equal("<color=#145002FF>已获得</color>", Play.Text("Canvas/UIManager/Skin/scrollRect/content/SkinRow(Clone)/s01/stateTxt"));
            play.Click("s01");
            Assert.Equal("s01", GameData.CurrentSnaker);

            play.Key("Escape");
            play.Click("Head");
            play.Click("h002");
            Assert.Equal("h001", GameData.CurrentHead);
            play.Click("h003");
            Assert.Equal("h003", GameData.CurrentHead);
            Assert.Equal("<color=#FF5232FF>使用中</color>", Play.Text("Canvas/UIManager/Head/scrollRect/content/SkinRow(Clone)/h003/stateTxt"));
            Play.NoExceptions();
        }

        [Fact]
        public void TheShopAndItsPackagesGoToTheBillingWhichAnswersUnpaid()
        {
            Named();
            play.Click("Shop");
            // Coins2 and Package3 go to billing, which answers unpaid, so the coins stay at 200
            // and no skin is rewarded. After AnswerNextPaidForTest, the next Coins2 purchase adds
            // 300, for 500.
            play.Click("Coins2");
            Assert.Equal("购买失败！", Play.Text("Intro"));
            play.Click("Sure");
            play.Click("Package3");
            Assert.Equal("购买失败！", Play.Text("Intro"));
            play.Click("Sure");
            Assert.Equal(200, GameData.GameCoin);
            Assert.Empty(GameData.rewardSnakerList);

            AndroidSDKManager.AnswerNextPaidForTest();
            play.Click("Coins2");
            Assert.Equal("成功购买300金币！", Play.Text("Intro"));
            Assert.Equal(500, GameData.GameCoin);
        }

        [Fact]
        public void TheMenuSnakesBlinkAndLookAround()
        {
            Named();
            // The menu eye starts at (-20, 0, 0) and must move within 320 polls of 0.05 s (16 s).
            // On the mode page, the eyelid must show "eyeShut" and the eyelash object must be
            // absent at some point within 7 s, and the lash must be back at the end.
            var eye = GameObject.Find("EyeL").transform;
            bool looked = false;
            for (int i = 0; i < 320 && !looked; i++)
            {
                play.Wait(0.05f);
                looked = eye.localPosition != new Vector3(-20, 0, 0);
            }
            Assert.True(looked);

            play.Click("Start");
            var lid = Play.Go("Eyelid1").GetComponent<Image>();
            bool shut = false, lashHidden = false;
            for (int i = 0; i < 140; i++)
            {
                play.Wait(0.05f);
                shut |= lid.sprite != null && lid.sprite.name == "eyeShut";
                lashHidden |= Play.Go("eyelashObj") == null;
            }
            Assert.True(shut && lashHidden);
            Assert.NotNull(Play.Go("eyelashObj"));
            Play.NoExceptions();
        }
    }
}
