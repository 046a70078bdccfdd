/*
 * Tests the FiveGame five-in-a-row game through Play with keys and clicks, and tests its AI alone
 * on plain arrays. Place moves the cursor with arrow keys, one grid point per 50 local units, then
 * places with Space; the controller's piece pool counts the stones. The AI tests build 19×19
 * boards where 0 is empty, 1 the player and -1 the computer, and check the point getBestPos picks.
 */
using System.Linq;
using FiveGame;
using UnityEngine;
using Xunit;
using State = PublicDefinitions.GameStateClass.GameState;

namespace Games.Tests
{
    public class FiveGameTests
    {
        readonly Play play = new Play("FiveGame");
        FiveGameCtrl Ctrl { get { return Play.Find<FiveGameCtrl>(); } }
        int Pieces { get { return Ctrl.piecePool.UsingList.Count; } }

        /// <summary>Moves the cursor with the arrows to grid point (x, y) and presses Space.</summary>
        void Place(int x, int y)
        {
            var pos = Ctrl.cursor.localPosition;
            // The grid index is the cursor's local position divided by 50, e.g. -150 gives -3. The
            // loops count from that start, so each press must move exactly one point.
            for (int i = Mathf.RoundToInt(pos.x / 50); i < x; i++) play.Key("RightArrow");
            for (int i = Mathf.RoundToInt(pos.x / 50); i > x; i--) play.Key("LeftArrow");
            for (int i = Mathf.RoundToInt(pos.y / 50); i < y; i++) play.Key("UpArrow");
            for (int i = Mathf.RoundToInt(pos.y / 50); i > y; i--) play.Key("DownArrow");
            play.Key("Space");
        }

        void StartPvp()
        {
            play.Click("HomePvp");
            play.Wait(0.3f);
        }

        [Fact]
        public void HomeMenuOpensTheFirstMoveChoiceAndTheQuitPanelAndEnlargesTheFocusedLabel()
        {
            // The focused home label is scaled to 1.2 and the others to 1, compared to three
            // decimal places.
            Assert.Equal(1.2f, Play.Go("HomeSingleText").transform.localScale.x, 3);
            play.Runner.Select("HomePvp");
            Assert.Equal(1f, Play.Go("HomeSingleText").transform.localScale.x, 3);
            Assert.Equal(1.2f, Play.Go("HomePvpText").transform.localScale.x, 3);

            // HomeSingle turns the labels into a choice of who moves first, and HomeExit goes
            // back; a second HomeExit then opens the quit confirmation.
            play.Click("HomeSingle");
            Assert.Equal("玩家先手", Play.Text("HomeSingleText"));
            Assert.Equal("电脑先手", Play.Text("HomePvpText"));
            play.Click("HomeExit");
            Assert.Equal("单人模式", Play.Text("HomeSingleText"));

            play.Click("HomeExit");
            Assert.True(Play.Go("ConfirmPanel").activeSelf);
            play.Click("ConfirmCancel");
            Assert.Null(Play.Go("ConfirmPanel"));
            Assert.False(play.Runner.Quit);
            play.Click("HomeExit");
            play.Click("ConfirmExit");
            Assert.True(play.Runner.Quit);
            Play.NoExceptions();
        }

        [Fact]
        public void TheComputerAnswersEachMoveAndWinsAgainstAPlayerWhoPlaysElsewhere()
        {
            play.Click("HomeSingle");
            // The second HomeSingle picks player first.
            play.Click("HomeSingle");
            play.Wait(0.3f);
            Assert.Equal("玩家1", Play.Text("Name1"));
            for (int i = 0; i < 12 && Ctrl.gameState.CheckIsInGame(); i++)
            {
                // Moves alternate between columns x = -9 and x = 9, rising one row every two
                // moves, e.g. i = 3 gives (9, -8). Once the computer has replied, the count is
                // even unless the game has ended.
                Place(-9 + (i % 2) * 18, -9 + i / 2);
                Assert.True(Pieces % 2 == 0 || !Ctrl.gameState.CheckIsInGame());
            }
            Assert.Equal(State.GameOver, Ctrl.gameState.CurState);
            // A computer win shows the lose sprite and hides the name background.
            Assert.Same(Ctrl.lose, Ctrl.winLose.sprite);
            Assert.False(Ctrl.nameBg.activeSelf);
            Play.NoExceptions();
        }

        [Fact]
        public void TheComputerOpensInTheCentreWhenItMovesFirst()
        {
            play.Click("HomeSingle");
            play.Click("HomePvp");
            play.Wait(0.3f);
            Assert.Equal("电脑", Play.Text("Name1"));
            Assert.Equal(1, Pieces);
            // Moving first, the computer puts its stone at the board centre, local (0, 0), and
            // white is to move.
            Assert.Equal(Vector3.zero, Ctrl.piecePool.UsingList[0].transform.localPosition);
            Assert.Equal(FiveGameCtrl.IngameState.WhiteTurn, Ctrl.ingameState);
            Assert.Contains("Canvas/Board/Pieces/Piece(Clone): black (0, 0) scale 0.9", play.Runner.Sprites());
        }

        [Theory]
        [InlineData(1, 0)]
        [InlineData(0, 1)]
        [InlineData(1, 1)]
        [InlineData(1, -1)]
        public void FiveInARowWinsInEachDirection(int dx, int dy)
        {
            StartPvp();
            for (int i = 0; i < 5; i++)
            {
                Assert.True(Ctrl.gameState.CheckIsInGame());
                Place(dx * i, dy * i);
                // White answers three points off the line, up 3 for a horizontal line and right 3
                // otherwise, so it never touches the line; after black's fifth stone there is no
                // answer.
                if (i < 4) Place(dx * i + (dy == 0 ? 0 : 3), dy * i + (dy == 0 ? 3 : 0));
            }
            Assert.Equal(State.GameOver, Ctrl.gameState.CurState);
            Assert.True(Play.Go("ResultPanel").activeSelf);
            Assert.Equal("玩家1", Play.Text("ResultName"));
            Assert.Same(Ctrl.win, Ctrl.winLose.sprite);
        }

        [Fact]
        public void FourInARowAndAGapDoNotWin()
        {
            StartPvp();
            // Black takes x 0 to 3 and 5 on row 0, and white does the same on row 4; the gap at 4
            // leaves both without five.
            foreach (var x in new[] { 0, 1, 2, 3, 5 })
            {
                Place(x, 0);
                Place(x, 4);
            }
            Assert.True(Ctrl.gameState.CheckIsInGame());
        }

        [Fact]
        public void APointThatIsTakenIsIgnored()
        {
            StartPvp();
            Place(0, 0);
            // A second Space on the same point adds nothing and leaves white to move.
            play.Key("Space");
            Assert.Equal(1, Pieces);
            Assert.Equal(FiveGameCtrl.IngameState.WhiteTurn, Ctrl.ingameState);
        }

        [Fact]
        public void UndoAgainstTheComputerTakesBackItsReplyAndYourMove()
        {
            play.Click("HomeSingle");
            play.Click("HomeSingle");
            play.Wait(0.3f);
            Place(0, 0);
            // Your move and the computer's reply make two stones; Escape removes both and returns
            // to move 1 with black to play.
            Assert.Equal(2, Pieces);
            play.Key("Escape");
            Assert.Equal(0, Pieces);
            Assert.Equal(1, Ctrl.moveIndex);
            Assert.Equal(FiveGameCtrl.IngameState.BlackTurn, Ctrl.ingameState);
            Place(2, 2);
            Assert.Equal(2, Pieces);
        }

        [Fact]
        public void PauseStopsPlayUntilResumed()
        {
            StartPvp();
            // Alpha1 pauses the game, and while paused Space places nothing.
            play.Key("Alpha1");
            Assert.True(Play.Go("PausePanel").activeSelf);
            Assert.Equal(State.GameState_Pause, Ctrl.gameState.CurState);
            play.Key("Space");
            Assert.Equal(0, Pieces);
            play.Click("PauseContinue");
            Assert.Null(Play.Go("PausePanel"));
            Place(0, 0);
            Assert.Equal(1, Pieces);
        }

        [Fact]
        public void TheResultPanelRestartsOrGoesHome()
        {
            StartPvp();
            // Black wins along row 0 while white plays row 1; a restart then clears the board.
            for (int i = 0; i < 5; i++) { Place(i, 0); if (i < 4) Place(i, 1); }
            play.Click("ResultRestart");
            play.Wait(0.3f);
            Assert.Equal(0, Pieces);
            Assert.True(Ctrl.gameState.CheckIsInGame());
            Assert.Null(Play.Go("ResultPanel"));

            for (int i = 0; i < 5; i++) { Place(i, 3); if (i < 4) Place(i, 4); }
            play.Click("ResultHome");
            Assert.True(Play.Go("HomePanel").activeSelf);
            Assert.Equal(0, Pieces);
            Assert.False(Ctrl.gameState.CheckIsInGame());
            // Going home puts focus back on HomeSingle.
            Assert.Equal("HomeSingle", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
        }
    }

    public class FiveGameAITests
    {
        static int[][] Board(params (int row, int col, int who)[] stones)
        {
            // Boards are indexed [row][col], and the tests read getBestPos's X as the row and Y as
            // the column.
            var d = Enumerable.Range(0, 19).Select(_ => new int[19]).ToArray();
            foreach (var s in stones) d[s.row][s.col] = s.who;
            return d;
        }

        [Fact]
        public void TakesAFiveBeforeBlockingAFour()
        {
            // The computer has four on row 5 and the player four on column 2; completing its own
            // five at column 4 or 9 comes before blocking.
            var d = Board((5, 5, -1), (5, 6, -1), (5, 7, -1), (5, 8, -1), (9, 2, 1), (10, 2, 1), (11, 2, 1), (12, 2, 1));
            var p = AI.getBestPos(d);
            Assert.Equal(5, p.X);
            Assert.True(p.Y == 4 || p.Y == 9);
        }

        [Fact]
        public void BlocksThePlayersFour()
        {
            // The player's diagonal four from 3,3 to 6,6 is capped at 2,2, so 7,7 is the only open
            // end.
            var d = Board((3, 3, 1), (4, 4, 1), (5, 5, 1), (6, 6, 1), (2, 2, -1), (10, 12, -1));
            var p = AI.getBestPos(d);
            Assert.Equal((7, 7), (p.X, p.Y));
        }

        [Fact]
        public void AFullBoardIsADraw()
        {
            // (r / 2 + c) % 2 fills every point with 1 or -1, and with no empty point getBestPos
            // returns X = -1.
            var d = Enumerable.Range(0, 19).Select(r => Enumerable.Range(0, 19).Select(c => (r / 2 + c) % 2 == 0 ? 1 : -1).ToArray()).ToArray();
            Assert.Equal(-1, AI.getBestPos(d).X);
        }
    }
}
