/*
 * Drives the RollingBall puzzle. Tests open the level page with seeded progress, start levels, and
 * tilt the board with swipes. They then check where pieces end up, along with the win and loss
 * rules, undo, the guide, sound and music. Move swipes and then polls RollingBallGameCtrl until
 * roundState is back to 0 or the round is no longer InPlay, so each move sees a settled board.
 * MoveUntilOver instead runs frames until the game state leaves InPlay. Pieces are found by name
 * among the level controller's stillObjects and compared by position to within 0.001 units.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using State = PublicDefinitions.GameStateClass.GameState;

namespace Games.Tests
{
    public class RollingBallTests
    {
        /// <summary>A way through levels 13 to 15 (a cylinder; a red ball, an obstacle and a cross;
        /// the last level): R, L, U (far side), D (near side).</summary>
        static readonly string[] Solutions = { "RRD", "UUR", "RDLDRDRDL" };

        readonly Play play = new Play("RollingBall");
        static RollingBallGameCtrl Ctrl { get { return Play.Find<RollingBallGameCtrl>(); } }

        /// <summary>Opens the level page with levels up to unlocked open and the guides up to guided seen.</summary>
        void OpenLevels(int unlocked = 15, int guided = 3)
        {
            // Both keys are written before the click that opens the level page.
            PlayerPrefs.SetInt("RollingBall_CurrentLevel", unlocked);
            PlayerPrefs.SetInt("BallGuideIndex", guided);
            play.Click("Play");
        }

        /// <summary>
        /// Uses the defaults, so all 15 levels are open and the first three guides count as seen.
        /// The 0.7 s wait is the settling time every level start in this file uses before the first
        /// swipe.
        /// </summary>
        void Start(int level)
        {
            OpenLevels();
            play.Click("LevelBtn" + level);
            play.Wait(0.7f);
        }

        void Swipe(char dir)
        {
            // Swipes 50 pixels along one axis only: R is +x, L is -x, U is +y and D is -y. Any
            // other character gives (0, 0).
            play.Runner.Swipe(dir == 'R' ? 50 : dir == 'L' ? -50 : 0, dir == 'U' ? 50 : dir == 'D' ? -50 : 0);
        }

        /// <summary>Swipes one way and waits until the move is settled (or the round is over).</summary>
        void Move(char dir)
        {
            Swipe(dir);
            play.Wait(0.1f);
            // After the first 0.1 s, it polls at most 60 times at 0.1 s each (6 s), then waits 0.2
            // s more before the next check.
            for (int i = 0; i < 60 && Ctrl.roundState != 0 && Ctrl.gameState.CurState == State.InPlay; i++)
                play.Wait(0.1f);
            play.Wait(0.2f);
        }

        /// <summary>
        /// First throws when no still object has that name, so a wrong name fails the test at once.
        /// </summary>
        static GameObject Piece(string name) { return Ctrl.levelCtrl.stillObjects.First(o => o.name == name).gameObject; }
        static void At(Vector3 expected, string name)
        {
            var at = Piece(name).transform.position;
            Assert.True((at - expected).sqrMagnitude < 1e-6f, name + " at " + at);
        }

        /// <summary>Swipes one way and runs frames until the round ends, at most five seconds.</summary>
        void MoveUntilOver(char dir)
        {
            Swipe(dir);
            // 300 frames at 1/60 s each is the five-second cap.
            for (int i = 0; i < 300 && Ctrl.gameState.CurState == State.InPlay; i++)
                play.Wait(1 / 60f);
        }

        [Fact]
        public void TheLastThreeLevelsAreWonByTheirWayWithinTheirMoves()
        {
            OpenLevels();
            for (int level = 13; level <= 15; level++)
            {
                // Level 13 is opened from the page and each later level from the result panel's
                // next button. After level 15 there is no next button.
                play.Click(level == 13 ? "LevelBtn13" : "ResultNext");
                play.Wait(0.7f);
                foreach (var dir in Solutions[level - 13]) Move(dir);
                // The 2.1 s covers the two-second delay before the result panel appears.
                play.Wait(2.1f);
                Assert.True(Ctrl.isWin, "level " + level);
                Assert.True(Play.Go("ResultPanel").activeSelf);
            }
            Assert.Null(Play.Go("ResultNext"));
            Play.NoExceptions();
        }

        [Fact]
        public void LevelPageNumbersTheButtonsAndOpensOnlyUnlockedLevels()
        {
            // With 3 unlocked, button 3 is interactive with the "normal" material. Button 4 is
            // non-interactive, uses "gray", and its outline takes the item's disable colour.
            // Clicking it starts nothing, so no game controller exists.
            OpenLevels(unlocked: 3);
            Assert.Equal("1", Play.Text("LevelBtn1Text"));
            Assert.Equal("15", Play.Text("LevelBtn15Text"));
            var open = Play.Go("LevelBtn3").GetComponent<LevelItem>();
            var locked = Play.Go("LevelBtn4").GetComponent<LevelItem>();
            Assert.True(open.levelBtn.interactable);
            Assert.Equal("normal", open.levelImg.material.name);
            Assert.False(locked.levelBtn.interactable);
            Assert.Equal("gray", locked.levelImg.material.name);
            Assert.Equal(locked.disableColor, locked.textOutLine.effectColor);

            play.Click("LevelBtn4");
            Assert.Null(Ctrl);
            play.Click("LevelBtn3");
            // Opening level 3 instantiates its prefab as Level3(Clone) and removes the level page.
            // Back destroys the level controller and brings the page back.
            Assert.Equal(3, Ctrl.currentLevel);
            Assert.NotNull(Play.Go("Level3(Clone)"));
            Assert.Null(Play.Go("LevelPage"));

            play.Click("Back");
            Assert.Null(Play.Find<RollingBallLevelCtrl>());
            Assert.NotNull(Play.Go("LevelPage"));
            Play.NoExceptions();
        }

        [Fact]
        public void EscapeOnTheLevelPageGoesBackToTheMenu()
        {
            OpenLevels();
            play.Key("Escape");
            Assert.NotNull(Play.Go("Menu"));
            Assert.Null(Play.Go("LevelPage"));
        }

        [Fact]
        public void WinningTheFurthestLevelSavesTheNextAndShowsTheResultTwoSecondsLater()
        {
            OpenLevels(unlocked: 2);
            play.Click("LevelBtn2");
            play.Wait(0.7f);
            // On level 2, one move right and then a move down end the round in a win. Level 2 is
            // the furthest unlocked, so the saved level rises to 3.
            Move('R');
            MoveUntilOver('D');
            Assert.True(Ctrl.isWin);
            Assert.Equal(3, PlayerPrefs.GetInt("RollingBall_CurrentLevel"));
            // The goal's particle system plays at once, while the result panel waits its two
            // seconds.
            Assert.True(Play.Find<GamePoint>().ps.isPlaying);
            Assert.Null(Play.Go("ResultPanel"));
            play.Wait(2.1f);
            Assert.Equal("恭喜过关！", Play.Text("ResultText"));

            // Winning an earlier level again leaves the progress as it is.
            play.Click("ResultBack");
            // Level 1 is won with R then D. It is below the saved level, so the saved 3 stays.
            play.Click("LevelBtn1");
            play.Wait(0.7f);
            Move('R');
            Move('D');
            Assert.True(Ctrl.isWin);
            Assert.Equal(3, PlayerPrefs.GetInt("RollingBall_CurrentLevel"));
            Play.NoExceptions();
        }

        [Fact]
        public void ARedCrossARedBallOrTheLastMoveLosesAtOnceAndRestartReloadsTheLevel()
        {
            // On level 4, the first move right ends the round as a loss at once. The ball is
            // disabled, and the result panel has no next button.
            Start(4);
            MoveUntilOver('R');
            Assert.False(Ctrl.isWin);
            Assert.False(Piece("Ball").activeSelf);
            Assert.Equal("挑战失败", Play.Text("ResultText"));
            Assert.Null(Play.Go("ResultNext"));

            play.Click("ResultRestart");    // at once, while the board is still tilted
            play.Wait(0.7f);
            Assert.Null(Play.Go("ResultPanel"));
            // The restart reloads the level with 3 moves and the ball back at (2, 0, -2). D, U and
            // D then use up all three moves without a win, which also ends the round.
            Assert.Equal(3, Ctrl.moveLeft);
            At(new Vector3(2, 0, -2), "Ball");
            Move('D');
            Move('U');
            MoveUntilOver('D');
            Assert.Equal(0, Ctrl.moveLeft);
            Assert.True(Play.Go("ResultPanel").activeSelf);
            Assert.False(Ctrl.isWin);

            play.Click("ResultBack");
            play.Click("LevelBtn11");
            play.Wait(0.7f);
            // On level 11 a move right takes away both the ball and the red ball, and the round is
            // lost.
            MoveUntilOver('R');
            Assert.False(Ctrl.isWin);
            Assert.False(Piece("Ball").activeSelf);
            Assert.False(Piece("Ball_Red").activeSelf);
            Assert.True(Play.Go("ResultPanel").activeSelf);
            Play.NoExceptions();
        }

        [Fact]
        public void AMoveCountsOnlyWhenSomethingMovedAUnit()
        {
            // Level 2 starts with 3 moves. L and U move nothing a whole unit and cost nothing,
            // while R moves the ball and costs one.
            Start(2);
            Move('L');
            Move('U');
            Assert.Equal(3, Ctrl.moveLeft);
            Move('R');
            Assert.Equal(2, Ctrl.moveLeft);
        }

        [Fact]
        public void ASwipeTiltsTheBoardAlongItsLargerAxisOnlyBeyondThreePixels()
        {
            Start(2);
            // A 3-pixel swipe is under the threshold and leaves gravity straight down. (50, 40)
            // tilts along x because 50 > 40, adding 15 there. After 2 s, (-30, -40) tilts along y,
            // which the board maps to -15 on z with x back to 0.
            play.Runner.Swipe(3, 0);
            Assert.Equal(new Vector3(0, -9.81f, 0), Physics.gravity);
            play.Runner.Swipe(50, 40);
            Assert.Equal(new Vector3(15, -9.81f, 0), Physics.gravity);
            play.Wait(2);
            play.Runner.Swipe(-30, -40);
            Assert.Equal(new Vector3(0, -9.81f, -15), Physics.gravity);
        }

        [Fact]
        public void AYellowCrossStopsABallAndARedBallOnIt()
        {
            // On level 2, a yellow cross stops the ball after one move right at (4, 0, -2) and the
            // ball stays active. On level 14, a move up stops the red ball at (4, 0, -4) and the
            // obstacle survives.
            Start(2);
            Move('R');
            At(new Vector3(4, 0, -2), "Ball");
            Assert.True(Piece("Ball").activeSelf);

            play.Click("Back");
            play.Click("LevelBtn14");
            play.Wait(0.7f);
            Move('U');
            At(new Vector3(4, 0, -4), "Ball_Red");
            Assert.True(Piece("Obstacle").activeSelf);
        }

        [Fact]
        public void ARedBallExplodesTheObstacleItHitsOrVanishesAtAWall()
        {
            // On level 5, a red ball moving up destroys the obstacle it hits and disappears with
            // it. The move still counts, leaving 4.
            Start(5);
            Move('U');
            Assert.False(Piece("Obstacle").activeSelf);
            Assert.False(Piece("Ball_Red").activeSelf);
            Assert.Equal(4, Ctrl.moveLeft);

            play.Click("Back");
            play.Click("LevelBtn11");
            play.Wait(0.7f);
            // On level 11, a move down sends the red ball into a wall, where it disappears while
            // the yellow ball stays.
            Move('D');
            Assert.False(Piece("Ball_Red").activeSelf);
            Assert.True(Piece("Ball").activeSelf);
            Play.NoExceptions();
        }

        [Fact]
        public void AnObstacleMovesOnlyWhereTheGridAllows()
        {
            // On level 3, a move right pushes the obstacle from x 5 to 7, and the ball rolls from
            // x 2 to 6 beside it.
            Start(3);
            Move('R');
            At(new Vector3(7, 0, -3), "Obstacle");
            At(new Vector3(6, 0, -3), "Ball");

            play.Click("Back");
            play.Click("LevelBtn12");
            play.Wait(0.7f);
            Move('D');
            At(new Vector3(3, 0, -4), "Obstacle");
            var obstacle = Piece("Obstacle").GetComponent<Obstacle>();
            Assert.False(obstacle.GetCanMoveByDir(Vector3.left));   // the ball beside it is against a wall
            Assert.True(obstacle.GetCanMoveByDir(Vector3.right));
            Assert.False(obstacle.GetCanMoveByDir(Vector3.back));   // a wall
            Assert.False(Piece("Still").GetComponent<StillObject>().GetCanMoveByDir(Vector3.right));
            // Placing the obstacle by hand at x 10 tests the board's right edge from its new
            // position.
            obstacle.transform.position = new Vector3(10, 0, -4);
            Assert.False(obstacle.GetCanMoveByDir(Vector3.right));  // the board's edge
            Assert.True(obstacle.GetCanMoveByDir(Vector3.left));
        }

        [Fact]
        public void TheGuideShowsOnceItsArrowsTiltTheBoardAndClosingItIsRemembered()
        {
            // With no guide seen, level 1 shows guide 1 and its first arrow, and the move left
            // advances to the second arrow. Closing saves guide index 1. After that, level 1 shows
            // no guide, while level 2 shows guide 2.
            OpenLevels(guided: 0);
            play.Click("LevelBtn1");
            play.Wait(0.7f);
            Assert.NotNull(Play.Go("Guide1"));
            Assert.NotNull(Play.Go("GuideArrow1"));
            Move('L');
            At(new Vector3(4, 0, -2), "Ball");
            Assert.Null(Play.Go("GuideArrow1"));
            Assert.NotNull(Play.Go("GuideArrow2"));
            play.Click("GuideClose");
            Assert.Null(Play.Go("Guide"));
            Assert.Equal(1, PlayerPrefs.GetInt("BallGuideIndex"));

            // Once the guide is closed, one move up wins level 1 and the ball is gone.
            Move('U');
            Assert.False(Piece("Ball").activeSelf);
            Assert.True(Ctrl.isWin);

            play.Click("Back");
            play.Click("LevelBtn1");
            Assert.Null(Play.Go("Guide"));
            play.Click("Back");
            play.Click("LevelBtn2");
            Assert.NotNull(Play.Go("Guide2"));
            Assert.Null(Play.Go("Guide1"));
        }

        [Fact]
        public void LeavingAGuidedLevelEndsItsGuide()
        {
            OpenLevels(guided: 0);
            play.Click("LevelBtn1");
            play.Wait(0.7f);
            // Tilts through the Horizontal input axis instead of a swipe. Reopening level 1 must
            // not resume the guide: there is no second arrow and isGuiding is false, while the
            // tilt still rolls the ball to (4, 0, -2).
            TiltRight();
            play.Click("Back");
            play.Click("LevelBtn1");
            play.Wait(0.7f);
            Assert.Null(Play.Go("GuideArrow2"));
            Assert.False(Ctrl.isGuiding);
            TiltRight();
            At(new Vector3(4, 0, -2), "Ball");

            // An axis value of 1 for a single frame tilts right. Setting it back to 0 keeps later
            // frames from tilting again, and 1.5 s lets the ball settle.
            void TiltRight()
            {
                Input.SetAxis("Horizontal", 1);
                play.Wait(1 / 60f);
                Input.SetAxis("Horizontal", 0);
                play.Wait(1.5f);
            }
        }

        [Fact]
        public void UndoPutsThePiecesBackAndGivesTheMoveBack()
        {
            // Undo with no move made leaves level 3's 4 moves. After R, undo gives the move back
            // and restores the obstacle at x 5 and the ball at x 2. U then R wins.
            Start(3);
            play.Click("Undo");
            Assert.Equal(4, Ctrl.moveLeft);
            Move('R');
            Assert.Equal(3, Ctrl.moveLeft);
            play.Click("Undo");
            Assert.Equal(4, Ctrl.moveLeft);
            At(new Vector3(5, 0, -3), "Obstacle");
            At(new Vector3(2, 0, -3), "Ball");
            Move('U');
            Move('R');
            Assert.True(Ctrl.isWin);
        }

        [Fact]
        public void TheMoveSnapshotReadsBackUnderACommaDecimalCulture()
        {
            // The snapshot is written and read while the culture is de-DE, whose decimal separator
            // is a comma. At 2.5 nothing has moved. 3.25 is 0.75 from 2.5, under a unit, so it
            // does not count, while 3.5 is a full unit and does. RevertToLastMove(0) puts the ball
            // back at 2.5. The finally block restores the culture for later tests.
            Start(2);
            var level = Ctrl.levelCtrl;
            var ball = Piece("Ball").transform;
            var culture = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                ball.position = new Vector3(2.5f, 0, -2);
                level.WriteMovingObjectsPos(0);
                Assert.False(level.CheckAnyObjectMoved(0));
                ball.position = new Vector3(3.25f, 0, -2);
                Assert.False(level.CheckAnyObjectMoved(0));
                ball.position = new Vector3(3.5f, 0, -2);
                Assert.True(level.CheckAnyObjectMoved(0));
                Assert.True(level.RevertToLastMove(0));
                Assert.Equal(new Vector3(2.5f, 0, -2), ball.position);
            }
            finally { CultureInfo.CurrentCulture = culture; }
        }

        [Fact]
        public void TheSoundButtonFlipsTheSavedVolumeAndMutesMusicAndEffects()
        {
            // The first click mutes: Volume is saved as 0, and the listener and both sources are
            // at 0. The second click saves 1 and sets both sources back to 1.
            var audio = Play.Find<BallAudioCtrl>();
            play.Click("Sound");
            Assert.Equal(0, PlayerPrefs.GetInt("Volume"));
            Assert.Equal(0f, AudioListener.volume);
            Assert.Equal(0f, audio.musicAS.volume);
            Assert.Equal(0f, audio.audio.volume);
            play.Click("Sound");
            Assert.Equal(1, PlayerPrefs.GetInt("Volume"));
            Assert.Equal(1f, audio.musicAS.volume);
            Assert.Equal(1f, audio.audio.volume);
        }

        [Fact]
        public void TheMenuAndTheLevelPagePlayTheMenuMusicAndALevelTheGameMusic()
        {
            // One music source swaps its clip between menu and level and keeps playing through
            // each change.
            var music = Play.Find<BallAudioCtrl>().musicAS;
            Assert.Equal("menuMusic", music.clip.name);
            Assert.True(music.isPlaying);
            Start(2);
            Assert.Equal("gameMusic", music.clip.name);
            Assert.True(music.isPlaying);
            play.Click("Back");
            Assert.Equal("menuMusic", music.clip.name);
            Assert.True(music.isPlaying);
        }

        [Fact]
        public void EyesBlinkWhileTheBallIsStillAndTheMenuBallsMove()
        {
            // After 2 s on the menu, the red ball has moved right past 0.3 and the yellow ball is
            // stretched past 1.4 on z.
            var red = Play.Go("MenuRedBall").transform;
            var yellow = Play.Go("MenuYellowBall").transform;
            play.Wait(2);
            Assert.True(red.localPosition.x > 0.3f);
            Assert.True(yellow.localScale.z > 1.4f);

            Start(2);
            var eyes = Piece("Ball").GetComponent<BlinkingEyes>();
            // Samples the eye texture's name every frame for 150 frames (2.5 s) and keeps the
            // distinct names. Sorting and reversing gives "openEyes", "closeEyes" whichever name
            // came first.
            var names = Enumerable.Range(0, 150).Select(i => { play.Wait(1 / 60f); return eyes.renderer.material.mainTexture.name; }).Distinct();
            Assert.Equal(new[] { "openEyes", "closeEyes" }, names.OrderBy(n => n).Reverse());
            // Once a swipe sets the ball rolling, its eyes show "noneEyes".
            play.Runner.Swipe(50, 0);
            play.Wait(0.2f);
            Assert.Equal("noneEyes", eyes.renderer.material.mainTexture.name);
        }
    }
}
