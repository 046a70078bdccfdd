/*
 * Drives the DownHill game end to end through a Play harness. Each test starts from reset statics
 * and a fresh scene, presses Start, and hops by feeding the Horizontal axis. It then checks the
 * controller's phase, the player's tile, the pooled tiles, the shown UI groups, the spawned
 * effects and the saved PlayerPrefs. Tiles are found in the step pool by their "floor,step" names,
 * and Lay changes one in place so a chosen kind sits in the hop's path. Waits stand between input
 * and checks so that hops land, floors collapse and panels animate before anything is read.
 */
using System.Linq;
using BraroZa;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using State = PublicDefinitions.GameStateClass.GameState;

namespace Games.Tests
{
    using global::DownHill;

    public class DownHillTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test begins with its own Begin
        /// run; one test reassigns it to start a second run.
        /// </summary>
        Play play = Begin();

        /// <summary>A new run of the program: the game's statics as at start, then the scene.</summary>
        static Play Begin()
        {
            // Statics outlive a single Play, so they are put back to launch values before the
            // scene is built; otherwise user info or a scene choice left by an earlier test would
            // carry over.
            GameData.UserInfo = null;
            GameManager.startScene = "Home";
            GameManager.startPage = "MainMenu";
            return new Play("DownHill");
        }

        static GameCtrl Ctrl { get { return Singleton<GameCtrl>.Instance; } }
        static Player Hero { get { return Singleton<Player>.Instance; } }
        static State Phase { get { return Ctrl.gameState.CurState; } }
        /// <summary>
        /// Searches only the pool's in-use tiles, so it returns null once a tile has been recycled,
        /// which several tests rely on.
        /// </summary>
        static Step Tile(string name) { return Ctrl.stepManager.stepPool.UsingList.Find(t => t.name == name); }
        /// <summary>
        /// Comma-joined keys of the UI groups whose first object is active, e.g. "Game" or "Pause";
        /// tests compare the whole string, so two groups shown at once would read as "A,B".
        /// </summary>
        static string Shown { get { return string.Join(",", Play.Find<GameUIManager>().GetComponent<UIGroupManager>().myUIGroupsList.Where(g => g.objects[0].activeSelf).Select(g => g.key)); } }
        /// <summary>
        /// Walks every child of the EffectManager, active or not, so it tells whether an effect
        /// with that key prefix was spawned, not whether it is still playing.
        /// </summary>
        static bool Played(string key) { return Play.Find<EffectManager>().transform.Cast<Transform>().Any(t => t.name.StartsWith(key + "_")); }

        void StartRun()
        {
            // The launch test sees StartGame only after about 0.65 s, so 0.6 s plus the click's
            // own time lets the buttons appear before clicking.
            play.Wait(0.6f);
            play.Click("StartGame");
            play.Wait(0.1f);
        }

        /// <summary>Holds Horizontal for one frame (-1 down-left, 1 down-back), then lets the hop land.</summary>
        void Hop(float dir)
        {
            // A single 0.02 s step is enough to start a hop; the axis is then released so the next
            // hop needs fresh input, and the 0.7 s wait covers the landing.
            Input.SetAxis("Horizontal", dir);
            play.Wait(0.02f);
            Input.SetAxis("Horizontal", 0);
            play.Wait(0.7f);
        }

        /// <summary>Turns the tile "floor,step" into another kind, as the map would have laid it.</summary>
        static Step Lay(int floor, int step, Step.StepType type)
        {
            // RevertToStartState clears what the earlier kind left on the tile before Init lays
            // the new kind with the same floor and step, so the name stays and tests can still
            // find it by that name.
            var tile = Tile(floor + "," + step);
            tile.RevertToStartState();
            tile.Init(floor, step, (int)type);
            return tile;
        }

        [Fact]
        public void LaunchShowsTheLogoThenTheMenuButtonsWhileTheMenuCharacterHops()
        {
            // At launch the logo plays first, so the menu buttons are not there yet.
            Assert.Null(Play.Go("StartGame"));
            var hopper = Play.Go("MenuRole").transform;
            var shadow = Play.Go("Shadow").transform;
            play.Wait(0.15f);
            float shadowLow = shadow.localScale.x;
            var at = hopper.localPosition;
            play.Wait(0.15f);
            // Samples taken 0.15 s apart must differ, which shows the shadow scales along with the
            // menu character's hop.
            Assert.NotEqual(shadowLow, shadow.localScale.x);
            play.Wait(0.35f);
            Assert.NotNull(Play.Go("StartGame"));
            // Keyboard and gamepad focus must land on StartGame as soon as the buttons show.
            Assert.Equal("StartGame", EventSystem.current.currentSelectedGameObject.name);
            Assert.NotEqual(at, hopper.localPosition);
            Assert.Equal("menuMusic", Play.Find<AudioManager>().musicAS.clip.name);
            Play.NoExceptions();
        }

        [Fact]
        public void StartingARunBuildsThirteenFloorsFromTheMapWithThePlayerOnTheMiddleTile()
        {
            StartRun();
            // 59 tiles in use is the map's count for floors 0 to 12; floor 13 does not exist until
            // the first hop.
            Assert.Equal(59, Ctrl.stepManager.stepPool.UsingList.Count);
            Assert.NotNull(Tile("12,4"));
            Assert.Null(Tile("13,0"));
            Assert.Equal("0,2", Hero.standingStep.name);
            Assert.Equal(Step.StepType.Star, Tile("2,2").stepType);
            // trees[3] is the star object; the pickup test later sees it hidden once the star is
            // taken.
            Assert.True(Tile("2,2").trees[3].activeSelf);
            Assert.Equal(State.InGame, Phase);
            Play.NoExceptions();
        }

        [Fact]
        public void HopsScoreAndAddAFloorTheMirrorHopsAlongTreesBlockAndAMissingTileIsAFall()
        {
            StartRun();
            var mirror = Play.Go("MirrorPlayer").transform;
            var rest = mirror.localPosition;
            // The axis is held for 0.3 s here, rather than for one step as in Hop, so the mirror
            // player can be caught away from its rest position mid-hop.
            Input.SetAxis("Horizontal", -1);
            play.Wait(0.3f);
            Assert.NotEqual(rest, mirror.localPosition);
            Input.SetAxis("Horizontal", 0);
            play.Wait(0.5f);
            // From even floor 0, -1 goes down-left to step 1; from odd floor 1, +1 goes down-back
            // to step 2 (see the neighbour test for the offset rule).
            Assert.Equal("1,1", Hero.standingStep.name);
            Assert.Equal("1", Play.Text("Score"));
            // Each landed hop adds a floor at the bottom, so floor 13 appears after the first one.
            Assert.NotNull(Tile("13,3"));
            Hop(1);
            Assert.Equal("2,2", Hero.standingStep.name);

            // An obstacle on 3,2, the down-back target of 2,2, blocks the hop: the player stays
            // and the score stays at 2.
            Lay(3, 2, Step.StepType.Obstacle);
            Hop(1);
            Assert.Equal("2,2", Hero.standingStep.name);
            Assert.Equal("2", Play.Text("Score"));

            // With 3,1 recycled, the down-left target from 2,2 is gone, so the hop lands on
            // nothing: standingStep is null and the run ends.
            Ctrl.stepManager.stepPool.Recycle(Tile("3,1"));
            Hop(-1);
            Assert.Null(Hero.standingStep);
            Assert.Equal(State.GameOver, Phase);
            Play.NoExceptions();
        }

        /// <summary>
        /// Each row gives the tile kind, whether the shield is up, and whether the run must end:
        /// Fire and TNT kill only without a shield, while Broken and Fragile kill even with one.
        /// </summary>
        [Theory]
        [InlineData(Step.StepType.Fire, false, true)]
        [InlineData(Step.StepType.Fire, true, false)]
        [InlineData(Step.StepType.TNT, false, true)]
        [InlineData(Step.StepType.TNT, true, false)]
        [InlineData(Step.StepType.Broken, true, true)]
        [InlineData(Step.StepType.Fragile, true, true)]
        public void LandingTilesKillUnlessTheShieldBlocksThem(Step.StepType type, bool shield, bool dies)
        {
            StartRun();
            var tile = Lay(1, 1, type);
            // The shield is raised by setting its fields directly, with 8 moves left, so it is
            // still up for the first hop.
            if (shield) { Hero.enableShield = true; Hero.shieldMove = 8; }
            Hop(-1);
            // The extra 1.5 s lets whatever the tile does after landing play out before the phase
            // is read.
            play.Wait(1.5f);
            Assert.Equal(dies, Phase == State.GameOver);
            // TNT shows its exploded model whether or not the player dies; Fire hides the player
            // only when it kills.
            if (type == Step.StepType.TNT) Assert.True(tile.deadTNT.activeSelf);
            if (type == Step.StepType.Fire) Assert.Equal(!dies, Hero.gameObject.activeSelf);
            Play.NoExceptions();
        }

        [Fact]
        public void WaterSlidesOnInverseSwapsTheNextHopAndGroundTilesPlayTheirEffects()
        {
            StartRun();
            // WaterLeft on 1,1 slides the player on to 2,1, which counts as another floor: score 2
            // after a single hop.
            Lay(1, 1, Step.StepType.WaterLeft);
            Hop(-1);
            play.Wait(0.5f);
            Assert.Equal("2,1", Hero.standingStep.name);
            Assert.Equal("2", Play.Text("Score"));
            Assert.True(Played("water"));

            // Hop(1) from even 2,1 goes down-back onto the Inverse tile 3,1. The following -1
            // would go down-left to 4,1, but inverted it goes down-back to 4,2, the sand tile.
            Lay(3, 1, Step.StepType.Inverse);
            Lay(4, 2, Step.StepType.Sand);
            Hop(1);
            Hop(-1);
            Assert.Equal("4,2", Hero.standingStep.name);
            Assert.True(Played("sand"));
            Play.NoExceptions();
        }

        [Fact]
        public void PoisonKillsOnTheFifthMoveAfterIt()
        {
            StartRun();
            Lay(1, 1, Step.StepType.Poison);
            Hop(-1);
            // Poison sets a countdown of 5 moves. Four more hops bring it to 1 and the fifth ends
            // the run with the Die_Poison effect.
            Assert.Equal(5, Hero.poisonMove);
            Assert.True(Played("poison"));
            foreach (var dir in new[] { 1, -1, 1, -1 }) Hop(dir);
            Assert.Equal(1, Hero.poisonMove);
            Assert.Equal(State.InGame, Phase);
            Hop(1);
            Assert.Equal(State.GameOver, Phase);
            Assert.True(Played("Die_Poison"));
            Play.NoExceptions();
        }

        [Fact]
        public void TheMapsPoisonIsCuredByTheAntidoteWithinFourFloors()
        {
            StartRun();
            // Fourteen hops follow the map's own path to 14,3, where a count of 5 shows its poison
            // was just met. Six more hops would kill on the fifth without a cure, so reaching 20,2
            // alive with -1 shows the antidote was taken in time.
            foreach (var dir in new[] { 1, 1, -1, 1, 1, 1, -1, -1, 1, -1, 1, -1, 1, -1 }) Hop(dir);
            Assert.Equal("14,3", Hero.standingStep.name);
            Assert.Equal(5, Hero.poisonMove);
            foreach (var dir in new[] { 1, -1, 1, -1, -1, -1 }) Hop(dir);
            Assert.Equal("20,2", Hero.standingStep.name);
            Assert.Equal(-1, Hero.poisonMove);
            Assert.Equal(State.InGame, Phase);
            Play.NoExceptions();
        }

        [Fact]
        public void PickupsGiveAStarClearPoisonAndRaiseTheShield()
        {
            StartRun();
            // The four kinds are laid on the tiles these hops cross: -1 to 1,1, -1 to 2,1, +1 to
            // 3,1, then -1 to 4,1.
            Lay(1, 1, Step.StepType.Star);
            Lay(2, 1, Step.StepType.Poison);
            Lay(3, 1, Step.StepType.Antidote);
            Lay(4, 1, Step.StepType.Shield);
            Hop(-1);
            Assert.Equal(1, GameData.UserInfo.getStar);
            Assert.Equal("1", Play.Text("Stars"));
            Assert.False(Tile("1,1").trees[3].activeSelf);
            Hop(-1);
            Assert.Equal(5, Hero.poisonMove);
            Hop(1);
            Assert.Equal(-1, Hero.poisonMove);
            // The antidote sets the countdown back to -1 and puts the player's material colour
            // back to white.
            Assert.Equal(Color.white, Hero.meshMat.color);
            Hop(-1);
            Assert.True(Hero.enableShield);
            Assert.True(Hero.shieldObj.activeSelf);
            Play.NoExceptions();
        }

        [Fact]
        public void SpikesAndMovingAIKillOnTouch()
        {
            StartRun();
            // A vertical spike on the landing tile kills within 2.5 s and hides the player.
            Lay(1, 1, Step.StepType.VerticalSpike);
            Hop(-1);
            play.Wait(2.5f);
            Assert.Equal(State.GameOver, Phase);
            Assert.False(Hero.gameObject.activeSelf);

            // A second run inside the same test needs the statics reset again, so the Play is
            // rebuilt through Begin.
            play = Begin();
            StartRun();
            // RoadLeft brings a MovingAI into the scene, and it must reach the player within 1 s
            // of landing.
            Lay(1, 1, Step.StepType.RoadLeft);
            Assert.NotNull(Play.Find<MovingAI>());
            Hop(-1);
            play.Wait(1f);
            Assert.Equal(State.GameOver, Phase);
            Assert.False(Hero.gameObject.activeSelf);
            Play.NoExceptions();
        }

        [Fact]
        public void HoppingPastARestingSpikeLivesItsOwnTileKills()
        {
            StartRun();
            // The player first hops down-back to 1,2, beside the spike tile. The loops then wait
            // for the blade to leave its rest position and come back, so the next hop to 2,2
            // passes while it rests.
            var blade = Lay(1, 1, Step.StepType.HorizontalSpikeLeft).spikes[1];
            var rest = blade.localPosition;
            Hop(1);
            while (blade.localPosition == rest) play.Wait(0.1f);
            while (blade.localPosition != rest) play.Wait(0.1f);
            Hop(-1);
            Assert.Equal("2,2", Hero.standingStep.name);
            Assert.Equal(State.InGame, Phase);
            // The spike laid on 3,1, the down-left target of 2,2, is landed on and kills.
            Lay(3, 1, Step.StepType.HorizontalSpikeRight);
            Hop(-1);
            play.Wait(2.5f);
            Assert.Equal(State.GameOver, Phase);
            Play.NoExceptions();
        }

        [Fact]
        public void TreasureOpensTheBoxShowsTheRewardThenGoesBackToTheGame()
        {
            StartRun();
            var tile = Lay(1, 1, Step.StepType.Treasure);
            Hop(-1);
            // Landing on Treasure shows the OpenBox group and sets the phase to None while the box
            // opens.
            Assert.Equal("OpenBox", Shown);
            Assert.Equal(State.None, Phase);
            play.Wait(2f);
            Assert.NotNull(Play.Go("BoxReward"));
            var info = GameData.UserInfo;
            // The reward is random: either stars, shown as "+N", or a character, which changes
            // getCharacter from "1".
            if (info.getStar > 0) Assert.Equal("+" + info.getStar, Play.Text("BoxStarNum"));
            else Assert.NotEqual("1", info.getCharacter);
            play.Wait(3f);
            Assert.Equal("Game", Shown);
            Assert.Equal(State.InGame, Phase);
            // Back in the game, the tile shows its opened box and hides its treasure model.
            Assert.True(tile.openedBox.activeSelf);
            Assert.False(tile.stepModels[(int)Step.StepType.Treasure].activeSelf);
            Play.NoExceptions();
        }

        [Fact]
        public void TheBoxRewardFollowsItsOddsTable()
        {
            StartRun();
            var seen = new System.Collections.Generic.HashSet<string>();
            // Seeds are tried until all five reward outcomes have been seen, capped at 3000. For
            // each seed, the first Random.Range roll is read, then the seed is reset so that
            // OpenBox's draw reproduces it.
            for (int seed = 0; seen.Count < 5 && seed < 3000; seed++)
            {
                GameData.UserInfo = new UserInfo();
                Random.InitState(seed);
                float roll = Random.Range(0f, 100f);
                Random.InitState(seed);
                Ctrl.OpenBox(null);
                var info = GameData.UserInfo;
                // Expected odds table: below 10 gives 10 stars, 10 to 14 gives 50, 14 to 94 gives
                // 1, 94 to 96 gives 100, and 96 or more gives a character instead; e.g. roll 12.3
                // gives 50.
                int stars = roll < 10 ? 10 : roll < 14 ? 50 : roll < 94 ? 1 : roll < 96 ? 100 : 0;
                Assert.Equal(stars, info.getStar);
                // The top four points pick a character: 96.x gives 1 and 99.x gives 4. The
                // expected string is "1", padded with zeros, then "1", e.g. 1 gives "11" and 3
                // gives "1001".
                int role = roll < 96 ? 0 : Mathf.Min(4, (int)roll - 95);
                Assert.Equal(role == 0 ? "1" : "1".PadRight(role, '0') + "1", info.getCharacter);
                // Keys are stars and whether a character came, so the five outcomes are 10/0,
                // 50/0, 1/0, 100/0 and 0/1.
                seen.Add(stars + "/" + System.Math.Sign(role));
            }
            Assert.Equal(5, seen.Count);
        }

        [Fact]
        public void StandingStillCollapsesTheTopFloorsUntilTheOneUnderThePlayer()
        {
            StartRun();
            // After one hop the player stands on floor 1. About 2 s later floor 0 has collapsed
            // but the run goes on; 2 s after that floor 1 falls under the player and ends it.
            Hop(-1);
            play.Wait(2.1f);
            Assert.Null(Tile("0,2"));
            Assert.Equal(State.InGame, Phase);
            play.Wait(2f);
            Assert.Null(Tile("1,1"));
            Assert.Equal(State.GameOver, Phase);
            Play.NoExceptions();
        }

        [Fact]
        public void GameOverGradesTheScoreSavesTheBestAndRestartsOrOpensTheCharacters()
        {
            StartRun();
            // Two floors down, the fire laid on 2,1 ends the first run with a score of 2.
            Hop(-1);
            Lay(2, 1, Step.StepType.Fire);
            Hop(-1);
            play.Wait(1.1f);
            Assert.Equal("GameOver", Shown);
            Assert.Equal("<size=60>2</size>", Play.Text("GameOverScore"));
            Assert.Equal("<size=40>0</size>", Play.Text("GameOverBest"));
            // The first run (2, with no earlier best) grades perfect; the second, ending on floor
            // 1 under a saved best of 2, grades good.
            Assert.Equal("perfect", Play.Go("Grade").GetComponent<Image>().sprite.name);
            // The user data is stored as JSON text under the "DownHill" PlayerPrefs key.
            Assert.Contains("\"maxStep\":2", PlayerPrefs.GetString("DownHill"));
            var role = Play.Go("GameOverRole").transform;
            play.Wait(0.5f);
            Assert.Equal("GameOverRestart", EventSystem.current.currentSelectedGameObject.name);
            // The game-over character must have moved off the origin within 0.5 s.
            Assert.NotEqual(Vector3.zero, role.localPosition);

            play.Click("GameOverRestart");
            play.Wait(0.1f);
            Assert.Equal("Game", Shown);
            Assert.Equal("0", Play.Text("Score"));
            Lay(1, 1, Step.StepType.Fire);
            Hop(-1);
            play.Wait(1.8f);
            Assert.Equal("good", Play.Go("Grade").GetComponent<Image>().sprite.name);
            play.Click("GameOverRoles");
            play.Wait(0.1f);
            Assert.NotNull(Play.Go("RoleSelect"));
            Assert.Null(Play.Go("Game"));
            Play.NoExceptions();
        }

        [Fact]
        public void PauseStopsTimeResumeGoesOnAndTheMainMenuSaves()
        {
            StartRun();
            // Escape and Fire2 both open the pause group, which sets the time scale to 0 and
            // focuses Resume. Going to the main menu puts the time scale back to 1 and saves, as
            // the star count set just before shows.
            play.Key("Escape");
            Assert.Equal("Pause", Shown);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal("Resume", EventSystem.current.currentSelectedGameObject.name);
            play.Click("Resume");
            Assert.Equal("Game", Shown);
            Assert.Equal(1f, Time.timeScale);
            GameData.UserInfo.getStar = 3;
            play.Key("Fire2");
            Assert.Equal("Pause", Shown);
            play.Click("PauseMenu");
            play.Wait(0.1f);
            Assert.Equal(1f, Time.timeScale);
            Assert.NotNull(Play.Go("MainMenu"));
            Assert.Contains("\"getStar\":3", PlayerPrefs.GetString("DownHill"));
            Play.NoExceptions();
        }

        [Fact]
        public void CharactersSlideBuyOnlyWithEnoughStarsAndTheChoiceIsSavedOnQuit()
        {
            // No run is started; the test works from the main menu, with 60 stars given once the
            // menu is up.
            play.Wait(0.6f);
            GameData.UserInfo.getStar = 60;
            play.Click("Characters");
            var select = Play.Find<SelectRoleUIManager>();
            var buy = select.unlockPlayerButton.GetComponent<Button>();
            play.Click("RoleLeft");
            play.Wait(0.4f);
            // RoleLeft moves the selection to index 1, priced 50; with 60 stars the buy button is
            // enabled and the star icon uses the normal material.
            Assert.Equal(1, select.currentSelect);
            Assert.Equal("50解锁", Play.Text("RolePrice"));
            Assert.True(buy.interactable);
            Assert.Same(MaterialManager.normalMat, select.starImg.material);
            play.Click("RoleBuy");
            // Buying takes 50 of the 60 stars, leaving 10.
            Assert.Equal(10, GameData.UserInfo.getStar);
            Assert.Equal("10", Play.Text("RoleStars"));

            play.Click("RoleLeft");
            play.Wait(0.4f);
            // With 10 stars the next character cannot be bought: the button is disabled, the icon
            // turns gray, and even a direct BuyPlayer call spends nothing and leaves character 2
            // unowned.
            Assert.False(buy.interactable);
            Assert.Same(MaterialManager.grayMat, select.starImg.material);
            select.BuyPlayer();
            Assert.Equal(10, GameData.UserInfo.getStar);
            Assert.False(GameData.UserInfo.GetBoufhtCharacter(2));

            // RoleRight returns to the bought character 1, which is then selected. Quitting saves
            // it as currentCharacter with getCharacter "11".
            play.Click("RoleRight");
            play.Wait(0.4f);
            play.Click("RoleSelect");
            Assert.NotNull(Play.Go("MainMenu"));
            play.Runner.Execute("quit");
            Assert.Contains("\"currentCharacter\":1,\"getCharacter\":\"11\"", PlayerPrefs.GetString("DownHill"));
            Play.NoExceptions();
        }

        [Fact]
        public void NeighbourLookupFollowsTheHalfTileOffsetOfEvenAndOddFloors()
        {
            StartRun();
            // All eight tiles around 2,2 and 3,1 are made Grass, so every neighbour exists and can
            // be stood on.
            foreach (var name in new[] { "1,1", "1,2", "2,1", "2,2", "3,1", "3,2", "4,1", "4,2" })
                Lay(int.Parse(name.Split(',')[0]), int.Parse(name.Split(',')[1]), Step.StepType.Grass);
            Vector3 downLeft = new Vector3(-1, -1, 0), downBack = new Vector3(0, -1, -1), up = new Vector3(1, 1, 0), upForward = new Vector3(0, 1, 1);
            var even = Tile("2,2");
            var odd = Tile("3,1");
            // Floors sit half a tile apart. From even 2,2, down-left lowers the step (3,1) and
            // down-back keeps it (3,2). From odd 3,1, down-left keeps it (4,1) and down-back
            // raises it (4,2). Up and up-forward undo these.
            Assert.Equal("3,1", even.ChangeStandingStep(even, downLeft).name);
            Assert.Equal("3,2", even.ChangeStandingStep(even, downBack).name);
            Assert.Equal("1,1", even.ChangeStandingStep(even, up).name);
            Assert.Equal("1,2", even.ChangeStandingStep(even, upForward).name);
            Assert.Equal("4,1", odd.ChangeStandingStep(odd, downLeft).name);
            Assert.Equal("4,2", odd.ChangeStandingStep(odd, downBack).name);
            Assert.Equal("2,1", odd.ChangeStandingStep(odd, up).name);
            Assert.Equal("2,2", odd.ChangeStandingStep(odd, upForward).name);
            Lay(4, 1, Step.StepType.Fire);
            // With 4,1 turned to Fire, the down-left lookup from 3,1 returns the starting tile
            // itself.
            Assert.Same(odd, odd.ChangeStandingStep(odd, downLeft));
        }

        [Fact]
        public void ARecycledTileComesBackCleanForItsNextKind()
        {
            StartRun();
            // Floor 0's tiles are given kinds and leftover state: a fire effect, running spikes, a
            // collapse flag, an opened box and exploded TNT.
            var fire = Lay(0, 0, Step.StepType.Fire);
            var spikes = Lay(0, 1, Step.StepType.HorizontalSpikeRight);
            var broken = Lay(0, 3, Step.StepType.Broken);
            broken.isCollapsing = true;
            var box = Lay(0, 4, Step.StepType.Treasure);
            box.openedBox.SetActive(true);
            box.deadTNT.SetActive(true);
            var effect = Play.Find<EffectManager>().transform.Cast<Transform>().Last(t => t.name.StartsWith("fire_")).gameObject;
            // StartCoroutine runs the coroutine up to its first yield at once, so 0,0 is already
            // gone on the next line.
            Ctrl.StartCoroutine(Ctrl.stepManager.RecycleStartFloor());
            Assert.Null(Tile("0,0"));
            Assert.False(effect.activeSelf);
            // Two new floors draw their tiles from the pool, and all four of these must come back
            // on floor 13 or later.
            Ctrl.stepManager.GenerateNextFloor();
            Ctrl.stepManager.GenerateNextFloor();
            foreach (var tile in new[] { fire, spikes, broken, box })
            {
                Assert.True(tile.gameObject.activeSelf && tile.floorIndex >= 13);
                // Each reused tile must show exactly one model, with no collapse flag, no pending
                // spike invoke, no box or TNT leftovers, and no rotation.
                Assert.Single(tile.stepModels.Where(m => m != null && m.activeSelf));
                Assert.False(tile.isCollapsing || tile.IsInvoking("CastHorizontalSpikeAnimation"));
                Assert.False(tile.openedBox.activeSelf || tile.deadTNT.activeSelf);
                Assert.Equal(Vector3.zero, tile.transform.eulerAngles);
            }
            Play.NoExceptions();
        }
    }
}
