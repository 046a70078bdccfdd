/*
 * xUnit facts drive the Stacker game through a Play harness. They click menu buttons, press keys,
 * feed axis input and wait simulated time, then assert on the game controller, the audio
 * controller, named UI objects and PlayerPrefs. The helpers build on each other: Level starts a
 * level from the menu, Axis turns a distance into frames of held axis input, Move uses Axis for
 * both coordinates, and DropAt moves, releases and waits. The static random-mode flag is reset in
 * the constructor because xUnit builds a new instance for each fact, while static state would
 * carry over between facts.
 */
using System.Collections.Generic;
using System.Linq;
using BraroZa;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using State = PublicDefinitions.GameStateClass.GameState;

namespace Games.Tests
{
    public class StackerTests
    {
        /// <summary>
        /// Each fact gets its own Play built with "Stacker", because xUnit constructs the class
        /// anew for every fact.
        /// </summary>
        readonly Play play = new Play("Stacker");
        /// <summary>
        /// Ctrl and Audio call Play.Find on every access rather than caching, so after a restart or
        /// level change they return whatever instance is found at that moment.
        /// </summary>
        static StackerGameCtrl Ctrl { get { return Play.Find<StackerGameCtrl>(); } }
        static StackerAudioCtrl Audio { get { return Play.Find<StackerAudioCtrl>(); } }
        /// <summary>
        /// An object counts as shown when Play.Go returns non-null; hidden panels are checked with
        /// Assert.Null(Play.Go(...)) instead.
        /// </summary>
        static bool Active(string name) { return Play.Go(name) != null; }

        /// <summary>
        /// isRandomMode is static, so a fact that turns it on (the mode button, Confirm after the
        /// first win) would otherwise leave it on for later facts.
        /// </summary>
        public StackerTests() { StackerGameCtrl.isRandomMode = false; }

        /// <summary>
        /// Clicks the button named "Level" plus the number, e.g. Level(3) clicks "Level3"; facts
        /// starting above level 1 first raise Stacker_CurrentLevel so that button is interactable.
        /// </summary>
        void Level(int level)
        {
            play.Click("StartButton");
            play.Click("Level" + level);
        }

        /// <summary>Moves the held piece with the axes to (x, y): one unit a frame at full tilt.</summary>
        void Move(float x, float? y = null)
        {
            // Distances are measured from the held piece's current position, so Move targets an
            // absolute point; y is optional so DropAt can move horizontally only.
            var held = Ctrl.holdingStacker.transform;
            Axis("Horizontal", x - held.position.x);
            if (y.HasValue) Axis("Vertical", y.Value - held.position.y);
        }

        void Axis(string axis, float distance)
        {
            // Worked example: distance 12.5 gives frames 12 and sign 1, so full tilt is held for
            // 12/60 s, then 0.5 for one frame, then 0; distance -3.25 gives 3 frames at -1, then
            // -0.25. A zero distance waits no time at tilt and only sets 0 input for one frame.
            int frames = (int)Mathf.Abs(distance);
            float sign = distance < 0 ? -1f : 1f;
            Input.SetAxis(axis, sign);
            play.Wait(frames / 60f);
            // The fractional remainder keeps its sign, so the final frame covers the leftover part
            // of a unit in the same direction.
            Input.SetAxis(axis, sign * (Mathf.Abs(distance) - frames));
            play.Wait(1 / 60f);
            // Returning the axis to 0 stops the piece so later assertions see it at rest on the
            // target.
            Input.SetAxis(axis, 0);
        }

        /// <summary>Moves the next piece over x, drops it and waits for it to land.</summary>
        global::Stacker DropAt(float x)
        {
            // The piece is captured before Space, because releasing hands Ctrl.holdingStacker the
            // next piece and the caller needs the dropped one.
            var piece = Ctrl.holdingStacker;
            Move(x);
            play.Key("Space");
            // Three seconds is the settling time the facts rely on for a piece to land and come to
            // rest.
            play.Wait(3f);
            return piece;
        }

        [Fact]
        public void HomeShowsTheMenuWithMusicAndAWigglingTriangleAndStartOpensTheLevelPage()
        {
            Assert.True(Active("MenuPanel"));
            Assert.Null(Play.Go("GameRoot"));
            Assert.Same(Audio.menuMusic, Audio.musicAS.clip);
            Assert.True(Audio.musicAS.isPlaying);
            var triangle = Play.Go("Triangle").transform;
            var angles = new HashSet<float>();
            // 240 frames at 1/60 s is four seconds; more than 10 distinct z angles shows the
            // triangle keeps rotating rather than holding one pose.
            for (int i = 0; i < 240; i++)
            {
                play.Wait(1 / 60f);
                angles.Add(triangle.localEulerAngles.z);
            }
            Assert.True(angles.Count > 10);
            play.Click("StartButton");
            Assert.True(Active("LevelList"));
            Assert.Null(Play.Go("MenuPanel"));
            Play.NoExceptions();
        }

        [Fact]
        public void TheLevelPageUnlocksUpToTheSavedLevelAndShowsTheModeButtonOnceLevelOneIsPassed()
        {
            play.Click("StartButton");
            Assert.Equal("1", Play.Text("Level1Text"));
            Assert.True(Play.Go("Level1").GetComponent<Button>().interactable);
            Assert.False(Play.Go("Level2").GetComponent<Button>().interactable);
            Assert.Null(Play.Go("ModeButton"));

            // With a saved level of 3, reopening the page shows level 3 playable and normal, level
            // 4 locked with the gray material and disabled outline colour, and the mode button
            // present, which was absent with nothing saved.
            PlayerPrefs.SetInt("Stacker_CurrentLevel", 3);
            play.Key("Escape");
            play.Click("StartButton");
            Assert.Equal("4", Play.Text("Level4Text"));
            var level3 = Play.Go("Level3").GetComponent<StackerLevelItem>();
            var level4 = Play.Go("Level4").GetComponent<StackerLevelItem>();
            Assert.True(level3.levelBtn.interactable);
            Assert.Same(MaterialManager.normalMat, level3.levelImg.material);
            Assert.False(level4.levelBtn.interactable);
            Assert.Same(MaterialManager.grayMat, level4.levelImg.material);
            Assert.Equal(level4.disableColor, level4.textOutLine.effectColor);
            Assert.True(Active("ModeButton"));
            Assert.Equal("普通模式", Play.Text("ModeButtonText"));
        }

        [Fact]
        public void TheModeButtonTogglesRandomModeWhichOpensOnlyThePassedLevels()
        {
            // With saved level 3, random mode opens level 2 with its random sprite and colour but
            // keeps level 3 locked; toggling back to normal reopens level 3.
            PlayerPrefs.SetInt("Stacker_CurrentLevel", 3);
            play.Click("StartButton");
            play.Click("ModeButton");
            Assert.True(StackerGameCtrl.isRandomMode);
            Assert.Equal("随机模式", Play.Text("ModeButtonText"));
            var level2 = Play.Go("Level2").GetComponent<StackerLevelItem>();
            Assert.True(level2.levelBtn.interactable);
            Assert.Same(level2.randomSprite, level2.levelImg.sprite);
            Assert.Equal(level2.randomColor, level2.textOutLine.effectColor);
            Assert.False(Play.Go("Level3").GetComponent<Button>().interactable);
            play.Click("ModeButton");
            Assert.False(StackerGameCtrl.isRandomMode);
            Assert.True(Play.Go("Level3").GetComponent<Button>().interactable);
        }

        [Fact]
        public void EscapeGoesBackFromTheLevelPageToTheMenu()
        {
            play.Click("StartButton");
            play.Key("Escape");
            Assert.True(Active("MenuPanel"));
            Assert.Null(Play.Go("LevelList"));
        }

        [Fact]
        public void StartingALevelPlacesItsFixedPiecesAndPreviewsTheNextPiecesWithTheirSizes()
        {
            PlayerPrefs.SetInt("Stacker_CurrentLevel", 3);
            Level(3);
            // The short wait lets the level finish placing pieces and filling the preview before
            // it is read.
            play.Wait(0.1f);
            Assert.Equal("两座小岛", Play.Find<TextMesh>().text);
            Assert.Equal("3", Play.Text("LevelNumber"));
            // Level 3 places two fixed pieces symmetrically at x = -12 and 12, with a scale of
            // 0.8.
            Assert.Equal(new[] { new Vector3(-12, -8, 0), new Vector3(12, -8, 0) }, Ctrl.fixedStackers.Select(s => s.transform.position));
            Assert.Equal(0.8f, Ctrl.fixedStackers[0].transform.localScale.x, 3);
            // The three Next slots show width*height sizes for the upcoming pieces, while the held
            // piece is already a Circle spawned at (27, 9).
            Assert.Equal(new[] { "40*40", "100*20", "30*30" }, new[] { "Next1Size", "Next2Size", "Next3Size" }.Select(Play.Text));
            Assert.Equal("Circle_001", Play.Go("Next1Image").GetComponent<Image>().sprite.name);
            Assert.Equal("Square_000", Play.Go("Next2Image").GetComponent<Image>().sprite.name);
            Assert.IsType<Circle>(Ctrl.holdingStacker);
            Assert.Equal(new Vector3(27, 9, 0), Ctrl.holdingStacker.transform.position);
            Assert.Equal(State.Start, Ctrl.gameState.CurState);
            Play.NoExceptions();
        }

        [Fact]
        public void TheHeldPieceMovesWithinTheBoundaryAndFallsOntoThePlatformWhenDropped()
        {
            Level(1);
            var piece = Ctrl.holdingStacker;
            // The requested point (40, -30) lies past the boundary, and the piece stops at (30,
            // -16), so those are the held piece's limits in x and y.
            Move(40, -30);
            Assert.Equal(new Vector3(30, -16, 0), piece.transform.position);
            Move(0, 12);
            Assert.Equal(new Vector3(0, 12, 0), piece.transform.position);
            // The held piece's collider is off, so it does not touch other pieces until released.
            Assert.False(piece.collider2D.enabled);
            play.Key("Space");
            // Space plays the place sound and hands over a new piece at once, before the dropped
            // one has landed.
            Assert.Same(Audio.place, Audio.audio.lastOneShot);
            Assert.NotSame(piece, Ctrl.holdingStacker);
            play.Wait(3f);
            // A 4-unit box on a platform whose top is at -7.
            Assert.Equal(-5f, piece.transform.position.y, 1);
            Assert.Equal(0f, piece.transform.position.x, 3);
            // "At rest" means squared velocity below cStackerMovingSqrThreshold, the same measure
            // the controller exposes.
            Assert.True(piece.rigidbody2D.velocity.sqrMagnitude < StackerGameCtrl.cStackerMovingSqrThreshold);
            Assert.Equal(State.Start, Ctrl.gameState.CurState);
        }

        [Fact]
        public void APieceIsNotReleasedWhereItsCentreOverlapsAnotherPiece()
        {
            Level(1);
            var piece = Ctrl.holdingStacker;
            // At (5, -8) the release is refused: the same piece stays held and kinematic. Moving
            // it up to (5, -4) lets Space release it.
            Move(5, -8);
            play.Key("Space");
            Assert.Same(piece, Ctrl.holdingStacker);
            Assert.True(piece.rigidbody2D.isKinematic);
            Move(5, -4);
            play.Key("Space");
            Assert.NotSame(piece, Ctrl.holdingStacker);
            Assert.False(piece.rigidbody2D.isKinematic);
        }

        [Fact]
        public void AfterTheLastPieceTheClockRunsAndTheLevelPassesOnceAllPiecesAreStill()
        {
            // In level 1 the second piece is the last, so its release starts the stillness check
            // instead of dealing another piece.
            Level(1);
            DropAt(0);
            var last = Ctrl.holdingStacker;
            Move(0);
            play.Key("Space");
            // Half a second after the last release the check is running, the tick sound plays and
            // the clock hand has turned while the state is still Start. After two more seconds the
            // level ends as a win and the saved level goes from 1 to 2.
            play.Wait(0.5f);
            Assert.True(Ctrl.uiCtrl.isStackersCheckingStill);
            Assert.True(Audio.audio.isPlaying);
            Assert.Equal(State.Start, Ctrl.gameState.CurState);
            Assert.True(Ctrl.uiCtrl.clockRT.eulerAngles.z > 0f);
            play.Wait(2f);
            Assert.Equal(State.End, Ctrl.gameState.CurState);
            Assert.True(Ctrl.isWin);
            Assert.False(Audio.audio.isPlaying);
            // The last piece rests on top of the first one, at y = -1.5.
            Assert.Equal(-1.5f, last.transform.position.y, 1);
            Assert.Equal(2, PlayerPrefs.GetInt("Stacker_CurrentLevel"));
            Assert.True(Active("ResultPanel"));
            Assert.Null(Play.Go("HUD"));
            Play.NoExceptions();
        }

        [Fact]
        public void LeavingDuringTheEndClockStopsTheTick()
        {
            Level(1);
            DropAt(0);
            Move(0);
            play.Key("Space");
            play.Wait(0.5f);
            Assert.True(Audio.audio.isPlaying);
            // Leaving for the level list while the clock runs must also stop the tick sound.
            play.Key("Alpha1");
            Assert.True(Active("LevelList"));
            Assert.False(Audio.audio.isPlaying);
        }

        [Fact]
        public void APieceFallingOutsideTheBoundaryFailsTheLevel()
        {
            Level(1);
            var piece = Ctrl.holdingStacker;
            // Releasing straight from the spawn point lets the piece fall past the platform. At 2
            // s the level is still running, and by 3 s the piece is below cAlivingBoundary.yMin
            // and the level has failed, with the saved level unchanged.
            play.Key("Space");
            play.Wait(2f);
            Assert.Equal(State.Start, Ctrl.gameState.CurState);
            play.Wait(1f);
            Assert.True(piece.transform.position.y < Ctrl.cAlivingBoundary.yMin);
            Assert.Equal(State.End, Ctrl.gameState.CurState);
            Assert.False(Ctrl.isWin);
            Assert.Same(Audio.gameFail, Audio.audio.lastOneShot);
            Assert.Equal("重新开始游戏", Play.Text("ResultContent"));
            Assert.Equal(1, PlayerPrefs.GetInt("Stacker_CurrentLevel", 1));
        }

        [Fact]
        public void TheFirstWinOffersRandomModeOnceThenWinsLeadToTheNextLevelAndALossRestarts()
        {
            Level(1);
            DropAt(0);
            DropAt(0);
            // The first win shows a different message, and Confirm turns random mode on, stores
            // Stacker_GuideRandomMode as 1, returns to the level list and removes every piece.
            Assert.Equal("随机模式开启啦！\n快去试试吧！", Play.Text("ResultContent"));
            play.Click("Confirm");
            Assert.True(StackerGameCtrl.isRandomMode);
            Assert.Equal(1, PlayerPrefs.GetInt("Stacker_GuideRandomMode"));
            Assert.True(Active("LevelList"));
            Assert.Empty(Object.FindObjectsOfType<global::Stacker>());

            // Random mode is on here, so ModeButton toggles it back off before level 1 is
            // replayed. The second win shows the next-level message, and Confirm starts level 2.
            play.Click("ModeButton");
            play.Click("Level1");
            DropAt(0);
            DropAt(0);
            Assert.Equal("继续玩下一关", Play.Text("ResultContent"));
            Assert.Equal(2, PlayerPrefs.GetInt("Stacker_CurrentLevel"));
            play.Click("Confirm");
            Assert.Equal("2", Play.Text("LevelNumber"));
            Assert.Equal("三角登场", Play.Find<TextMesh>().text);

            // Releasing at spawn fails level 2. Confirm then restarts the same level, leaving two
            // pieces in the scene and Triangle, Square still queued.
            play.Key("Space");
            play.Wait(3.5f);
            Assert.Equal("重玩", Play.Text("ConfirmText"));
            play.Click("Confirm");
            play.Wait(0.1f);
            Assert.Equal(State.Start, Ctrl.gameState.CurState);
            Assert.Equal(2, Object.FindObjectsOfType<global::Stacker>().Length);
            Assert.Equal(new[] { "Triangle", "Square" }, Ctrl.stackers);
        }

        [Fact]
        public void WinningTheLastLevelGoesBackToTheLevelPage()
        {
            // Three drops at x = 3 win level 4, which raises the saved level to 5. Confirm then
            // returns to the level page rather than starting another level.
            PlayerPrefs.SetInt("Stacker_CurrentLevel", 4);
            Level(4);
            foreach (var x in new[] { 3f, 3f, 3f }) DropAt(x);
            Assert.True(Ctrl.isWin);
            play.Click("Confirm");
            Assert.Equal(5, PlayerPrefs.GetInt("Stacker_CurrentLevel"));
            Assert.True(Active("LevelList"));
            Play.NoExceptions();
        }

        [Fact]
        public void MenuDuringALevelGoesBackToTheLevelPage()
        {
            Level(1);
            DropAt(0);
            // The Menu key during a level removes GameRoot and every piece as well as showing the
            // level page.
            play.Key("Menu");
            Assert.True(Active("LevelList"));
            Assert.Null(Play.Go("GameRoot"));
            Assert.Empty(Object.FindObjectsOfType<global::Stacker>());
        }

        [Fact]
        public void AMovingPieceShowsItsMovingFaceAndAStillOneBlinks()
        {
            Level(1);
            var piece = Ctrl.holdingStacker;
            var face = piece.stackerRenderer;
            var blinks = new HashSet<Sprite>();
            // Over 180 frames a held, still piece only alternates between faces[1] and faces[2].
            // Shortly after release a moving piece shows faces[3], and once settled it blinks
            // again.
            for (int i = 0; i < 180; i++)
            {
                play.Wait(1 / 60f);
                blinks.Add(face.sprite);
            }
            Assert.Equal(new[] { piece.faces[1], piece.faces[2] }.ToHashSet(), blinks);
            Move(0);
            play.Key("Space");
            play.Wait(0.3f);
            Assert.Same(piece.faces[3], face.sprite);
            play.Wait(4f);
            Assert.Contains(face.sprite, new[] { piece.faces[1], piece.faces[2] });
        }

        [Fact]
        public void TheShuffleKeepsEveryPieceAndPutsEachInEveryPlace()
        {
            Level(1);
            var seen = new HashSet<(int item, int place)>();
            var items = new List<int> { 0, 1, 2 };
            // Across 300 shuffles, each result sorts back to 0, 1, 2, so nothing is lost or
            // duplicated. All 9 item-place pairs appear, and the input list itself stays 0, 1, 2.
            for (int n = 0; n < 300; n++)
            {
                var list = Ctrl.RandomSortList(items);
                Assert.Equal(items, list.OrderBy(i => i));
                for (int place = 0; place < list.Count; place++) seen.Add((list[place], place));
            }
            Assert.Equal(9, seen.Count);
            Assert.Equal(new[] { 0, 1, 2 }, items);
        }

        [Fact]
        public void RandomModeDealsTheLevelsPiecesWithTheirOwnSizes()
        {
            PlayerPrefs.SetInt("Stacker_CurrentLevel", 4);
            StackerGameCtrl.isRandomMode = true;
            Level(3);
            // Pairs the held piece's type with the Next1Size text, then each queued type with its
            // stackerSize entry, with commas turned into '*'. Sorting compares the deal as a
            // multiset, because random mode changes the order but not the type and size pairs.
            var dealt = new[] { Ctrl.holdingStacker.GetType().Name }.Concat(Ctrl.stackers)
                .Zip(new[] { Play.Text("Next1Size") }.Concat(Ctrl.stackerSize.Select(s => s.Replace(",", "*"))), (p, s) => p + " " + s);
            Assert.Equal(new[] { "Circle 20*20", "Circle 40*40", "Square 100*20", "Triangle 30*30" }, dealt.OrderBy(s => s));
        }
    }
}
