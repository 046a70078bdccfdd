/*
 * Shared harness for the game tests. Each instance clears PlayerPrefs in memory, starts the named
 * game in a Runner, and forwards waits, key presses and clicks to it. The static helpers look
 * objects up by type or by name and check the engine's exception log. Test parallelization is off
 * for the assembly because PlayerPrefs and the exception log are static and shared.
 */
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Games.Tests
{
    /// <summary>Starts a game as the host does, with fresh PlayerPrefs in memory, and drives it like a player.</summary>
    public class Play
    {
        public readonly Runner Runner;

        public Play(string game, int seed = 1)
        {
            PlayerPrefs.FilePath = null;
            PlayerPrefs.DeleteAll();
            Runner = new Runner(game, seed);
        }

        public void Wait(float seconds) { Runner.Wait(seconds); }
        public void Key(string key) { Runner.Key(key); }
        public void Click(string name) { Runner.Click(name); }

        public static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }
        public static GameObject Go(string name) { return GameObject.Find(name); }
        /// <summary>
        /// A missing object or a missing Text component throws here, so reading a label also
        /// asserts that it exists.
        /// </summary>
        public static string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }
        public static void NoExceptions() { Assert.Empty(Engine.Exceptions); }
    }
}
