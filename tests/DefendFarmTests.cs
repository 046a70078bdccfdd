/*
 * End-to-end xUnit tests of the DefendFarm ring puzzle, driven through Play from the main menu,
 * the loading bar and the level list. Board writes the level's animals as type@slot strings, so
 * each turn is checked against an exact layout. Place swaps in hand-built boards to test single
 * rules. Spin clicks a ring button and waits past the half second in which a second turn is
 * ignored. The end of a level is read from the last one-shot sound and the game state.
 */
using System.Linq;
using DefendFarm;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using State = PublicDefinitions.GameStateClass.GameState;

namespace Games.Tests
{
    public class DefendFarmTests
    {
        /// <summary>
        /// Each test gets its own instance and so its own launch of DefendFarm.
        /// </summary>
        readonly Play play = new Play("DefendFarm");
        static GameCtrl Ctrl { get { return Play.Find<GameCtrl>(); } }
        /// <summary>
        /// The name of the clip last played as a one-shot, or null when there is none.
        /// </summary>
        static string LastSound { get { return Play.Find<DefendFarm.AudioManager>().audio.lastOneShot?.name; } }

        /// <summary>Each animal as type@slot, in the level's order; -1 off every slot.</summary>
        static string Board()
        {
            // An animal matches a slot when its local position lies within 1 unit of it (squared
            // distance under 1); FindIndex gives −1 when none matches. A rabbit standing on slot 3
            // reads Rabbit@3.
            return string.Join(" ", Ctrl.animalList.Select(a => a.animalType + "@" + Ctrl.animalPos.FindIndex(p => (p - a.rectTransform.localPosition).sqrMagnitude < 1)));
        }

        void StartLevel(int level)
        {
            play.Click("Start");
            // 2.1 s covers the 2 s loading bar, after which the level buttons exist.
            play.Wait(2.1f);
            play.Click("Level" + level);
            play.Wait(0.1f);
        }

        void Spin(string button)
        {
            play.Click(button);
            // 0.6 s is past the half second in which a further turn is ignored, so each Spin
            // counts as one turn.
            play.Wait(0.6f);
        }

        /// <summary>Replaces the board's animals by the given ones ("type@slot"), set up as the level sets them.</summary>
        Animal[] Place(string animals)
        {
            // Destroy takes effect at the end of the frame in Unity; clearing the list at once
            // keeps the game from counting the old animals meanwhile.
            foreach (var old in Ctrl.animalList) Object.Destroy(old.gameObject);
            Ctrl.animalList.Clear();
            foreach (var spec in animals.Split(' '))
            {
                var animal = Object.Instantiate(Ctrl.animalPrefab, Ctrl.board).GetComponent<Animal>();
                animal.animalType = spec.Split('@')[0];
                Ctrl.animalList.Add(animal);
                // Every placed animal is set up through the same Init coroutine, with the first
                // entry of animalInfos and the position of its slot.
                Ctrl.StartCoroutine(animal.Init(Ctrl.board, Ctrl.animalInfos[0], Ctrl.animalPos[int.Parse(spec.Split('@')[1])]));
            }
            // The short wait lets the Init coroutines run before the caller reads the board.
            play.Wait(0.05f);
            return Ctrl.animalList.ToArray();
        }

        [Fact]
        public void TheMainMenuPlaysItsLogoAndMusicAndStartLeadsToTheLevels()
        {
            Assert.NotNull(Play.Go("MainMenu"));
            Assert.True(Play.Find<MainMenuUIManager>().logoTs.enabled);
            var music = Play.Find<DefendFarm.AudioManager>().musicAS;
            Assert.True(music.isPlaying);
            Assert.Equal("menuMusic", music.clip.name);

            play.Click("Start");
            play.Wait(2.1f);
            Assert.Null(Play.Go("MainMenu"));
            Assert.NotNull(Play.Go("Level1"));
            Play.NoExceptions();
        }

        [Fact]
        public void TheLoadingBarFillsForTwoSecondsThenTheLevelsShow()
        {
            play.Click("Start");
            var bar = Play.Find<LoadingUIManager>().progressImg;
            play.Wait(1f);
            Assert.InRange(bar.fillAmount, 0.45f, 0.55f);
            Assert.Null(Play.Go("Level"));
            play.Wait(1.1f);
            Assert.Equal(1f, bar.fillAmount);
            Assert.Null(Play.Go("Loading"));
            Assert.NotNull(Play.Go("Level"));
            Play.NoExceptions();
        }

        [Fact]
        public void ChoosingALevelBuildsItsRingsAndAnimalsWithTheCounterAtZero()
        {
            StartLevel(3);
            // Level 3 uses circle type 1: ring 1 has only its clockwise button, Ring1CW, which is
            // circle1's spinBtn[2], while ring 2 has both buttons.
            Assert.Equal(1, Ctrl.circleType);
            Assert.Equal("RabbitDrink@3 Rabbit@9 RabbitWater@8 Fox@2", Board());
            Assert.Equal("0", Play.Text("Step"));
            Assert.Equal(State.Operating, Ctrl.gameState.CurState);
            Assert.Same(Ctrl.circle1.spinBtn[2].gameObject, Play.Go("Ring1CW"));
            Assert.Null(Play.Go("Ring1CCW"));
            Assert.NotNull(Play.Go("Ring2CW"));
            Assert.NotNull(Play.Go("Ring2CCW"));
            // The first animal, RabbitDrink, shows a water wish and animates as a plain Rabbit.
            var wish = Ctrl.animalList[0].eatDrinkImg;
            Assert.True(wish.gameObject.activeSelf);
            Assert.Equal("wishWater", wish.sprite.name);
            Assert.Equal(Ctrl.animalInfos.Find(i => i.name == "Rabbit").index, Ctrl.animalList[0].animalAnimator.GetInteger("Animal"));
            Assert.Equal("gameMusic", Play.Find<DefendFarm.AudioManager>().musicAS.clip.name);
            Play.NoExceptions();
        }

        [Fact]
        public void ATurnMovesTheRingsAnimalsOneSlotAndCountsItButNotAgainWithinHalfASecond()
        {
            StartLevel(1);
            // The second click comes 0.2 s after the first and is ignored. Read together with the
            // Ring1CW row below, level 1 starts as Rabbit@3 Fox@1 Rabbit@6: CCW adds one slot on
            // ring 1, CW takes one away, and slot 6 is not on that ring.
            play.Click("Ring1CCW");
            play.Wait(0.2f);
            play.Click("Ring1CCW");
            play.Wait(0.5f);
            Assert.Equal("Rabbit@4 Fox@2 Rabbit@6", Board());
            Assert.Equal("1", Play.Text("Step"));
            Assert.Equal("spin", LastSound);
            Spin("Ring1CCW");
            Assert.Equal("Rabbit@5 Fox@3 Rabbit@6", Board());
            Assert.Equal("2", Play.Text("Step"));
            Play.NoExceptions();
        }

        [Fact]
        public void FeedingAndGatheringTheAnimalsWinsAndReturnsToTheLevels()
        {
            StartLevel(2);
            var cow = Ctrl.animalList[0];
            // After four turns the cow has become CowEat with a food wish. The fifth turn puts
            // CowFood at slot 4 beside it; the wish is met, the cow becomes Cow, and the food
            // animal shows State 2.
            foreach (var button in new[] { "Ring1CCW", "Ring2CW", "Ring1CCW", "Ring2CW" }) Spin(button);
            Assert.Equal("CowEat", cow.animalType);
            Assert.Equal("wishFood", cow.eatDrinkImg.sprite.name);
            Spin("Ring2CW");
            Assert.Equal("Cow@3 CowFood@4 Chick@0 Chick@5 Eagle@2", Board());
            Assert.False(cow.eatDrinkImg.gameObject.activeSelf);
            Assert.Equal(2, Ctrl.animalList[1].animalAnimator.GetInteger("State"));
            Assert.Equal("gameWin", LastSound);
            Assert.Equal(State.GameOver, Ctrl.gameState.CurState);

            // A turn after the win is not counted: the step counter stays at 5, and 1.5 s later
            // the level list is back.
            Spin("Ring2CW");
            Assert.Equal("5", Play.Text("Step"));
            play.Wait(1.5f);
            Assert.NotNull(Play.Go("Level"));
            Assert.Null(Play.Go("MainMenu"));
            Assert.False(Singleton<GameManager>.Instance.backFromGame);
            Play.NoExceptions();
        }

        [Fact]
        public void APredatorNextToItsPreyEatsItAndTheLevelIsLost()
        {
            StartLevel(1);
            var rabbit = Ctrl.animalList[2];
            // Ring1CW brings the fox to slot 0, beside the rabbit at 6, so the rabbit turns gray
            // with State 3, the fail sound plays and the level ends; 2 s later the level list is
            // back.
            Spin("Ring1CW");
            Assert.Equal("gray", rabbit.animalSprite.material.name);
            Assert.Equal(3, rabbit.animalAnimator.GetInteger("State"));
            Assert.Equal("gameFail", LastSound);
            Assert.Equal(State.GameOver, Ctrl.gameState.CurState);
            play.Wait(2f);
            Assert.NotNull(Play.Go("Level"));
            Play.NoExceptions();
        }

        [Fact]
        public void APreyMadeByDrinkingBesideItsPredatorIsEatenAndLevelThreeIsWonInSevenTurns()
        {
            StartLevel(3);
            var rabbit = Ctrl.animalList[0];
            // After these four turns the RabbitDrink sits at slot 2 with the water at 3 and the
            // fox at 1; it becomes a plain Rabbit, and the fox eats it.
            foreach (var button in new[] { "Ring1CW", "Ring2CCW", "Ring2CCW", "Ring2CCW" }) Spin(button);
            Assert.Equal("Rabbit@2 Rabbit@6 RabbitWater@3 Fox@1", Board());
            Assert.Equal("gray", rabbit.animalSprite.material.name);
            Assert.Equal("gameFail", LastSound);

            play.Wait(2f);
            // The retry wins in seven turns: five Ring1CW, then two Ring2CCW.
            play.Click("Level3");
            play.Wait(0.1f);
            foreach (var button in new[] { "Ring1CW", "Ring1CW", "Ring1CW", "Ring1CW", "Ring1CW", "Ring2CCW", "Ring2CCW" }) Spin(button);
            Assert.Equal("Rabbit@4 Rabbit@3 RabbitWater@10 Fox@7", Board());
            Assert.Equal("7", Play.Text("Step"));
            Assert.Equal("gameWin", LastSound);
            Play.NoExceptions();
        }

        [Theory]
        [InlineData(1, "Ring1CW", "Rabbit@2 Fox@0 Rabbit@6")]
        [InlineData(2, "Ring1CCW", "CowEat@2 CowFood@7 Chick@4 Chick@8 Eagle@1")]
        [InlineData(2, "Ring2CW", "CowEat@1 CowFood@8 Chick@3 Chick@9 Eagle@0")]
        [InlineData(3, "Ring1CW", "RabbitDrink@2 Rabbit@9 RabbitWater@8 Fox@1")]
        [InlineData(3, "Ring2CCW", "RabbitDrink@6 Rabbit@10 RabbitWater@9 Fox@2")]
        [InlineData(3, "Ring2CW", "RabbitDrink@10 Rabbit@8 RabbitWater@7 Fox@2")]
        public void EachRingTurnsTheAnimalsOnItToTheNextSlotsOfItsLayout(int level, string button, string board)
        {
            // Each row is one turn from the level's starting board, and only the animals on the
            // turned ring change slot; the fox at 2 stays put in both ring-2 rows of level 3.
            StartLevel(level);
            Spin(button);
            Assert.Equal(board, Board());
            Play.NoExceptions();
        }

        [Theory]
        [InlineData("Rabbit@1", "Fox", true)]
        [InlineData("Chick@6", "Eagle", true)]
        [InlineData("Cow@5", "Dino", true)]
        [InlineData("Chick@1", "Fox", false)]
        [InlineData("RabbitEat@1", "Fox", false)]
        [InlineData("Rabbit@2", "Fox", false)]
        public void APredatorEatsOnlyItsOwnPreyNextToIt(string prey, string predator, bool eats)
        {
            // The predator goes to slot 0 and the prey after it. By these rows, slot 0 neighbours
            // 1, 5 and 6 but not 2; a fox eats a Rabbit but neither a Chick nor a RabbitEat, an
            // eagle eats a Chick, and a dino eats a Cow.
            StartLevel(1);
            var animals = Place(predator + "@0 " + prey);
            // CheckEatAnimal reports the meal; only an eaten prey turns to matGray with State 3,
            // and any other keeps State 1.
            Assert.Equal(eats, animals[0].CheckEatAnimal());
            Assert.Equal(eats, animals[1].animalSprite.material == animals[1].matGray);
            Assert.Equal(eats ? 3 : 1, animals[1].animalAnimator.GetInteger("State"));
        }

        [Theory]
        [InlineData("CowEatDrink@0 CowFood@1 CowWater@5", "CowDrink", "wishWater", "Cow", "")]
        [InlineData("CowEatDrink@0 CowWater@1", "CowEat", "wishFood", "CowEat", "wishFood")]
        [InlineData("ChickEat@0 ChickFood@6", "Chick", "", "Chick", "")]
        [InlineData("RabbitDrink@0 RabbitFood@1", "RabbitDrink", "wishWater", "RabbitDrink", "wishWater")]
        [InlineData("RabbitEat@0 CowFood@1", "RabbitEat", "wishFood", "RabbitEat", "wishFood")]
        [InlineData("ChickDrink@0 ChickWater@2", "ChickDrink", "wishWater", "ChickDrink", "wishWater")]
        public void EachCallMeetsOneWishFromFoodOrWaterNextToIt(string board, string first, string firstWish, string second, string secondWish)
        {
            // The animal at slot 0 is checked twice, and each call meets at most one wish. In row
            // one food is met first (CowDrink) and water second (Cow). Food or water must match
            // both the species (RabbitEat ignores CowFood) and the wish (RabbitDrink ignores
            // RabbitFood), and slot 2 is not next to slot 0.
            StartLevel(1);
            var animal = Place(board)[0];
            animal.CheckAnimalHaveDinner();
            Assert.Equal(first, animal.animalType);
            Assert.Equal(firstWish, animal.eatDrinkImg.gameObject.activeSelf ? animal.eatDrinkImg.sprite.name : "");
            // The food or water animal at list index 1 shows State 2 when the first call changed
            // the type, and State 1 otherwise.
            Assert.Equal(first != board.Split('@')[0] ? 2 : 1, Ctrl.animalList[1].animalAnimator.GetInteger("State"));
            animal.CheckAnimalHaveDinner();
            Assert.Equal(second, animal.animalType);
            Assert.Equal(secondWish, animal.eatDrinkImg.gameObject.activeSelf ? animal.eatDrinkImg.sprite.name : "");
        }

        [Theory]
        [InlineData("Rabbit@0 Rabbit@1 Rabbit@2", "gameWin")]
        [InlineData("Rabbit@0 Rabbit@6 Chick@3 Chick@4", "gameWin")]
        [InlineData("RabbitEat@0 RabbitFood@1", "gameWin")]
        [InlineData("Rabbit@0 Rabbit@2", null)]
        [InlineData("Rabbit@0 Rabbit@1 RabbitEat@3", null)]
        [InlineData("CowEatDrink@0 CowFood@1 CowWater@5", null)]
        [InlineData("Fox@0 Rabbit@1 Rabbit@2", "gameFail")]
        public void ATurnEndsTheLevelOnlyWhenAPreyIsEatenOrEveryWishIsMetAndEachKindStandsTogether(string board, string sound)
        {
            // A level ends in a win when every kind stands together with no wish left (rabbits at
            // 0, 1 and 2; rabbits at 0 and 6 with chicks at 3 and 4; RabbitEat fed by RabbitFood).
            // It ends in a loss when a prey is eaten. Rabbits at 0 and 2 are apart, a RabbitEat at
            // 3 has no food, and a single check leaves CowEatDrink with a wish, so those rows play
            // no sound and stay Operating.
            StartLevel(1);
            Place(board);
            // The check is started directly, and the 0.6 s wait lets the coroutine reach its sound
            // and state change.
            Ctrl.StartCoroutine(Ctrl.CheckGameEnded());
            play.Wait(0.6f);
            Assert.Equal(sound, LastSound);
            Assert.Equal(sound == null ? State.Operating : State.GameOver, Ctrl.gameState.CurState);
            Play.NoExceptions();
        }
    }
}
