using System.Linq;
using System.Reflection;
using CrossyRoad;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Games.Tests
{
    public class CrossyRoadTests
    {
        readonly Play play = Launch();

        /// <summary>A new run of the program: the statics the game keeps across scene loads start over.</summary>
        static Play Launch()
        {
            GameManager.startScene = "Home";
            GameManager.startPage = "MainMenu";
            typeof(ResurgenceManager).GetField("ResurgenceCount", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
            return new Play("CrossyRoad");
        }

        /// <summary>Loads the scene again, as the game does, so that saved prefs are read at start.</summary>
        void Reload(string startScene = "Home")
        {
            GameManager.startScene = startScene;
            Engine.LoadSceneNow("CrossyRoad");
            Engine.Frame();
        }

        static T Get<T>(string name) where T : Component { return Play.Go(name).GetComponent<T>(); }
        static bool Shown(string name) { return Play.Go(name) != null; }
        static CrossyRoad.Player Hero { get { return CrossyRoad.Player.Instance; } }
        static GameCtrl Ctrl { get { return GameCtrl.Instance; } }

        void StartRound()
        {
            PlayerPrefs.SetString("CrossyRoad_PlayerName", "Bob");
            Reload("Game");
            play.Wait(0.1f);
            play.Click("StartGameButton");
            play.Wait(0.1f);
        }

        void Hop(string key = "Space")
        {
            play.Key(key);
            play.Wait(0.3f);
        }

        static string Message { get { return Play.Text("MessageBoxText"); } }

        /// <summary>Puts the player on the lane before the first lane of type at or past x 5.</summary>
        static int BeforeLane(Road.RoadType type)
        {
            var lanes = RoadsManager.Instance.roadPool.UsingList;
            int x = lanes.Where(r => r.roadType == type && r.transform.position.x >= 5 && lanes.Any(b => b.transform.position.x == r.transform.position.x - 1 && b.roadType != type))
                .Min(r => (int)r.transform.position.x) - 1;
            Hero.transform.position = new Vector3(x, 0.5f, 0);
            return x;
        }

        void LoseBySides()
        {
            Hero.transform.position += Vector3.forward * 8;
            play.Wait(2.1f);
        }

        [Fact]
        public void LaunchShowsTheMainMenuWithMusicAndAsksOnceForANickname()
        {
            var music = AudioManager.Instance.musicAS;
            Assert.True(music.isPlaying);
            Assert.Same(AudioManager.Instance.menuMusic, music.clip);
            Assert.True(Shown("MainMenu") && Shown("Nickname"));
            Assert.False(Shown("LuckyBoxesButton"));
            var first = Play.Text("NicknameText");
            play.Click("RandomNameButton");
            Assert.Equal(first, Play.Text("NicknameText"));
            play.Wait(0.7f);
            var second = Play.Text("NicknameText");
            Assert.NotEqual(first, second);
            play.Click("NicknameConfirm");
            Assert.Equal(second, PlayerPrefs.GetString("CrossyRoad_PlayerName"));
            Assert.False(Shown("Nickname"));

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
            play.Runner.Select("s03");
            Assert.True(Shown("SkinModel2") && !Shown("SkinModel0"));
            Assert.Equal(1, Play.Go("SkinContent").transform.childCount);

            play.Click("s02");
            Assert.Contains("200", Message);
            play.Click("MessageBoxCancel");
            Assert.False(GameData.CheckRoleIsOwner("s02"));
            play.Click("s02");
            play.Click("MessageBoxSure");
            Assert.Equal(0, GameData.GameCoin);
            Assert.Equal("s02", GameData.CurrentRole);
            Assert.Equal("金币：0", Play.Text("PlayerCoin"));
            Assert.Contains("使用中", Get<SkinItemUI>("s02").nameTxt.text);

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
            play.Click("s01");
            Assert.Equal("s01", GameData.CurrentRole);
            Assert.False(Get<Button>("s06").interactable);
            Play.NoExceptions();
        }
    }
}
