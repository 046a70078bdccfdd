/*
 * Drives two small games through the Play harness and checks what a player would see. For
 * FlappyBird it checks the row of birds built from the saved unlock and selection values, and the
 * quit box opened by key or by button. For FT_Slasher it checks a click-to-attack with a timed
 * effect. Each class builds a fresh Play in its field initializer, so every test starts with wiped
 * PlayerPrefs and a newly started game. Every test here ends by asserting that the engine logged
 * no exceptions.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Games.Tests
{
    public class FlappyBirdTests
    {
        readonly Play play = new Play("FlappyBird");
        /// <summary>
        /// Tint of a locked bird: 62/255, about 0.243, on red, green and blue, fully opaque. It is
        /// compared against the sprite renderer's colour.
        /// </summary>
        static readonly Color Grey = new Color(62 / 255f, 62 / 255f, 62 / 255f, 1);

        /// <summary>
        /// A bird's GameObject is named by its 1-based number as text, so bird 3 is the object
        /// named "3".
        /// </summary>
        static global::FlappyBird.BirdItem Bird(int n) { return Play.Go(n.ToString()).GetComponent<global::FlappyBird.BirdItem>(); }

        /// <summary>
        /// Bird n must use controller n-1 of its own birdAnims list. The lock shows only when the
        /// bird is not unlocked, and the sprite is white when unlocked and grey otherwise. A
        /// selected bird sits higher and larger: y -0.73 and scale 0.95 instead of -1.34 and 0.7,
        /// compared to 3 decimals.
        /// </summary>
        static void AssertBird(int n, bool unlocked, bool selected)
        {
            var bird = Bird(n);
            Assert.Same(bird.birdAnims[n - 1], bird.animator.runtimeAnimatorController);
            Assert.Equal(!unlocked, bird.locker.activeSelf);
            Assert.Equal(unlocked ? Color.white : Grey, bird.spriteRender.color);
            Assert.Equal(selected ? -0.73f : -1.34f, bird.transform.localPosition.y, 3);
            Assert.Equal(selected ? 0.95f : 0.7f, bird.transform.localScale.x, 3);
        }

        [Fact]
        public void BirdsUpToTheSavedUnlockAreInColourAndTheSavedBirdIsRaisedEvenWhenLocked()
        {
            // The Play field has already wiped prefs and started the game, so these values are
            // written afterwards and only the second Runner below reads them. With unlock 2 and
            // current 3, bird 3 is raised but stays grey and locked.
            PlayerPrefs.SetInt("FlappyBird_UnlockBird", 2);
            PlayerPrefs.SetInt("FlappyBird_CurrentBird", 3);
            new Runner("FlappyBird");
            AssertBird(1, true, false);
            AssertBird(2, true, false);
            AssertBird(3, false, true);
            AssertBird(4, false, false);
            Play.NoExceptions();
        }

        [Fact]
        public void EscapeAndTheExitButtonOpenTheQuitBoxCancelClosesItAndExitGameQuits()
        {
            // Runs the same open-and-cancel check twice, once for each way of opening the box. No
            // active ExitBox may exist before each opening, so Cancel must leave none behind.
            foreach (var open in new System.Action[] { () => play.Key("Escape"), () => play.Click("ExitButton") })
            {
                Assert.Null(Play.Go("ExitBox"));
                open();
                // After the short wait, Cancel is expected to hold the event system's selection,
                // not ExitGame.
                play.Wait(0.2f);
                Assert.Equal("Cancel", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
                play.Click("Cancel");
            }
            Assert.Null(Play.Go("ExitBox"));
            // Closing the box hands the selection back to ExitButton, and the runner has not quit
            // yet.
            Assert.Equal("ExitButton", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
            Assert.False(play.Runner.Quit);

            // Only ExitGame, not Cancel, sets the runner's Quit flag.
            play.Key("Escape");
            play.Click("ExitGame");
            Assert.True(play.Runner.Quit);
            Play.NoExceptions();
        }
    }

    public class FT_SlasherTests
    {
        readonly Play play = new Play("FT_Slasher");

        [Fact]
        public void AClickAttacksThenIdlesAndTheEffectAppearsInFrontStopsAndRemovesItself()
        {
            // Timeline from the click: the attack clip plays at once. No effect exists at 0.3 s.
            // By 0.45 s the effect stands at a fixed spot, and by 1.05 s the character is idle
            // again.
            var animation = Play.Go("Character").GetComponent<Animation>();
            play.Click("Character");
            Assert.Equal("attack", animation.current);
            play.Wait(0.3f);
            Assert.Null(Play.Go("Effect(Clone)"));
            play.Wait(0.15f);
            var effect = Play.Go("Effect(Clone)");
            var particles = effect.GetComponent<ParticleSystem>();
            var helper = effect.GetComponent<CFX3_Demo_Translate>();
            Assert.Equal(new Vector3(-1.5f, 1.2f, -10f), effect.transform.position);
            Assert.NotNull(effect.GetComponent<EffectSelfDestruct>());
            Assert.True(particles.isPlaying);
            play.Wait(0.6f);
            Assert.Equal("idle", animation.current);

            // The effect is still playing about 2.75 s after the click. By 2.95 s its particles
            // have stopped, its helper component is disabled, and the object is destroyed, which
            // Unity's overloaded == reports as equal to null.
            play.Wait(1.7f);
            Assert.True(particles.isPlaying);
            Assert.True(effect != null);
            play.Wait(0.2f);
            Assert.False(particles.isPlaying);
            Assert.False(helper.enabled);
            Assert.True(effect == null);
            Play.NoExceptions();
        }
    }
}
