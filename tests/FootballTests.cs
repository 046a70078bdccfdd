/*
 * Plays the Football game through its menu and match scenes. It covers the role carousel on
 * HeadSoccer_Menu and the StartGame button that saves the choice and loads HeadSoccer_Game. It
 * also covers the countdown and the 60-second clock, pause, restart, and the result panel drawn
 * from GameController's static goal counters. Tests set those counters directly instead of
 * scoring, then wait for the HUD or the end of the match to read them. Menu, Hud and Scene are
 * looked up fresh on every access, because loading a scene replaces the objects they return.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Games.Tests
{
    public class FootballTests
    {
        readonly Play play = new Play("Football");
        static FootballMenuUIManager Menu { get { return Play.Find<FootballMenuUIManager>(); } }
        static FootballUIManager Hud { get { return Play.Find<FootballUIManager>(); } }
        static string Scene { get { return Application.loadedLevelName; } }

        /// <summary>The role numbers of the carousel slots, left to right.</summary>
        static string Slots { get { return string.Join(",", Menu.contentTp.transform.Cast<Transform>().Select(t => t.name)); } }

        /// <summary>
        /// The tenth of a second lets the scene load started by StartGame finish before game
        /// objects are searched.
        /// </summary>
        void StartMatch()
        {
            play.Click("StartGame");
            play.Wait(0.1f);
        }

        [Fact]
        public void TheArrowsSlideAndWrapTheCarouselAndTheCentreHeadIsTheSelection()
        {
            // The five slots put the selected role in the middle with its wrap-around neighbours
            // on each side. With role 1 centred, the left neighbour is 4, the right is 2, and both
            // ends are 3: "3,4,1,2,3".
            Assert.Equal("3,4,1,2,3", Slots);
            Assert.Equal(1, Menu.currentSelect);
            // Two quick clicks: RightArrow moves the selection from 1 to 4, and the SelectEffect
            // is hidden while that slide runs. The LeftArrow clicked during the slide is dropped,
            // which is why the selection is 4 and not back at 1.
            play.Click("RightArrow");
            Assert.Null(Play.Go("SelectEffect"));
            play.Click("LeftArrow");
            play.Wait(0.5f);
            Assert.Equal("2,3,4,1,2", Slots);
            Assert.Equal(4, Menu.currentSelect);

            // After the slide, the centre slot (child 2) is scaled above 1 and its left neighbour
            // to 0.55. The slot right of centre is turned 180° about y while the centre faces
            // front.
            var centre = Menu.contentTp.transform.GetChild(2);
            var side = Menu.contentTp.transform.GetChild(1);
            Assert.True(centre.localScale.x > 1f);
            Assert.Equal(0.55f, side.localScale.x, 3);
            Assert.Equal(180f, Menu.contentTp.transform.GetChild(3).localEulerAngles.y, 3);
            Assert.Equal(0f, centre.localEulerAngles.y, 3);
            Assert.True(Play.Go("SelectEffect").activeSelf);
            // The centre role's head shows role 4's "-n" sprite. The loop polls up to 200 frames,
            // about 3.3 s, for the "-c" sprite to confirm that the head blinks.
            var head = centre.GetComponent<RoleItem>().roleSprite;
            Assert.Equal("Player-Head-04-n", head.sprite.name);
            bool blinked = false;
            for (int i = 0; i < 200 && !blinked; i++)
            {
                play.Wait(1 / 60f);
                blinked = head.sprite.name == "Player-Head-04-c";
            }
            Assert.True(blinked);

            play.Click("LeftArrow");
            play.Wait(0.5f);
            Assert.Equal("3,4,1,2,3", Slots);
            Assert.Equal(1, Menu.currentSelect);
            var content = Menu.contentTp.transform;
            // The content offset plus each slot's own x puts the slots 4.8 apart around the
            // centre: -9.6, -4.8, 0, 4.8 and 9.6.
            for (int s = 0; s < 5; s++) Assert.Equal((s - 2) * 4.8f, content.localPosition.x + content.GetChild(s).localPosition.x, 3);
            Play.NoExceptions();
        }

        [Fact]
        public void StartingSavesTheChoicePicksAComputerAvatarAndTheMenuComesBackToIt()
        {
            // RightArrow from the default role 1 selects role 4. That choice is saved at start and
            // restored when the menu comes back.
            play.Click("RightArrow");
            play.Wait(0.5f);
            StartMatch();
            Assert.Equal("HeadSoccer_Game", Scene);
            Assert.Equal(4, PlayerPrefs.GetInt("Football_SelectedAvatar"));
            // The computer's avatar index lies in 0 to 3.
            Assert.InRange(CpuController.selectedCpuAvatar, 0, 3);

            // P opens the pause panel, which holds Btn_Menu. Pausing sets the time scale to 0, so
            // returning to the menu must put it back to 1.
            play.Key("P");
            play.Click("Btn_Menu");
            play.Wait(0.1f);
            Assert.Equal("HeadSoccer_Menu", Scene);
            Assert.Equal(4, Menu.currentSelect);
            Assert.Equal("2,3,4,1,2", Slots);
            Assert.Equal(1f, Time.timeScale);
            Play.NoExceptions();
        }

        [Fact]
        public void AnArrowClickedAsTheMenuComesBackSlidesTheStartedCarousel()
        {
            // The arrow below is clicked with no wait after Btn_Menu, while the menu has only just
            // loaded. It must still slide from the restored role 1 to role 2.
            StartMatch();
            play.Key("P");
            play.Click("Btn_Menu");
            play.Click("LeftArrow");
            play.Wait(0.5f);
            Assert.Equal(2, Menu.currentSelect);
            Play.NoExceptions();
        }

        [Fact]
        public void TheCountdownShowsThreeNumbersThenGoesAwayAndTheClockStarts()
        {
            StartMatch();
            var number = Play.Go("Countdown").GetComponent<Image>();
            // Countdown sprites are named by their digit. The clock stays at 60 through the
            // countdown and starts only after it, so it reads 59 1.5 s after the countdown object
            // is gone.
            Assert.Equal("3", number.sprite.name);
            play.Wait(1f);
            Assert.Equal("2", number.sprite.name);
            play.Wait(1f);
            Assert.Equal("1", number.sprite.name);
            Assert.Equal("60", Play.Text("Time"));
            play.Wait(1f);
            Assert.Null(Play.Go("Countdown"));
            play.Wait(1.5f);
            Assert.Equal("59", Play.Text("Time"));
        }

        [Fact]
        public void TheHudFollowsTheGoalsAndTheEndShowsTheResultPanel()
        {
            StartMatch();
            // Ten seconds after the start the clock reads 53, because the 3 s countdown uses up
            // the first 3 of them.
            play.Wait(10f);
            Assert.Equal("53", Play.Text("Time"));
            GameController.playerGoals = 2;
            GameController.cpuGoals = 1;
            play.Wait(0.1f);
            Assert.Equal("2", Play.Text("PlayerGoals"));
            Assert.Equal("1", Play.Text("CpuGoals"));
            // 53 more seconds run the clock out. The Game object is then gone, and the score reads
            // player:cpu.
            play.Wait(53f);
            Assert.True(Play.Go("GameOver").activeSelf);
            Assert.Null(Play.Go("Game"));
            Assert.Equal("2:1", Play.Text("Score"));
            // The computer's end face uses its 0-based avatar plus one with "-f". The player's
            // default role 1 shows its "-c" face after this 2:1 win.
            Assert.Equal("Player-Head-0" + (CpuController.selectedCpuAvatar + 1) + "-f", Hud.cpuImg.sprite.name);
            Assert.Equal("Player-Head-01-c", Hud.playerImg.sprite.name);
            Play.NoExceptions();
        }

        /// <summary>
        /// A 1:1 draw leaves both frames at 0.8. A 0:3 loss shrinks the player's frame to 0.65 and
        /// enlarges the computer's to 0.9. playerSuccessLight shows only when the player has more
        /// goals.
        /// </summary>
        [Theory]
        [InlineData(1, 1, "draw", "drawLight", 0.8f, 0.8f)]
        [InlineData(0, 3, "lose", "light", 0.65f, 0.9f)]
        public void TheResultComesFromTheGoalCounts(int player, int cpu, string state, string light, float playerScale, float cpuScale)
        {
            StartMatch();
            GameController.playerGoals = player;
            GameController.cpuGoals = cpu;
            // 63.5 s covers the 3 s countdown and the 60 s clock, with some margin.
            play.Wait(63.5f);
            Assert.Equal(state, Hud.gameOverStateImg.sprite.name);
            Assert.Equal(light, Hud.lightImg.sprite.name);
            Assert.Equal(playerScale, Hud.playerImg.transform.parent.localScale.x, 3);
            Assert.Equal(cpuScale, Hud.cpuImg.transform.parent.localScale.x, 3);
            Assert.Equal(player > cpu, Hud.playerSuccessLight.activeSelf);
        }

        [Fact]
        public void PauseStopsTheClockAndResumeGoesOn()
        {
            StartMatch();
            play.Wait(5f);
            // Pauses once by key and once by button, and each pause holds time at 0 for 5 s. After
            // 5 s of play, 3 of them countdown, the clock reads 58 both times.
            foreach (var pause in new[] { "P", "Btn_Pause" })
            {
                if (pause.StartsWith("Btn")) play.Click(pause); else play.Key(pause);
                Assert.True(Play.Go("Pause").activeSelf);
                Assert.Equal(0f, Time.timeScale);
                play.Wait(5f);
                play.Click("Btn_Resume");
                Assert.Equal(1f, Time.timeScale);
                Assert.Equal("58", Play.Text("Time"));
            }
        }

        [Fact]
        public void PauseIsRefusedAfterTheEnd()
        {
            StartMatch();
            // After the match ends, neither P nor Escape may open the pause panel or stop time.
            play.Wait(63.5f);
            play.Key("P");
            play.Key("Escape");
            Assert.True(Play.Go("GameOver").activeSelf);
            Assert.Null(Play.Go("Pause"));
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void RestartBeginsANewMatch()
        {
            StartMatch();
            play.Wait(10f);
            // Goals set before a restart must be cleared. The new match shows 0 goals, a full 60
            // on the clock and a fresh countdown.
            GameController.cpuGoals = 3;
            play.Key("P");
            play.Click("Btn_Restart");
            play.Wait(0.1f);
            Assert.Equal("HeadSoccer_Game", Scene);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal("0", Play.Text("CpuGoals"));
            Assert.Equal("60", Play.Text("Time"));
            Assert.NotNull(Play.Go("Countdown"));
            Play.NoExceptions();
        }
    }
}
