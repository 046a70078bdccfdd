// Stand-in for the Unity engine (Time, Input, KeyCode, Debug, Application, Screen): not Unity. Time advances
// by the host's fixed frames; Input holds what the host or a test set for the current frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        static float scaledDelta;
        internal static bool inFixedStep;
        internal static float levelLoadTime;

        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// In Unity this is wall-clock time since startup, but here it is only the sum of the frame
        /// times the host passes in.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float unscaledDeltaTime { get; private set; }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : scaledDelta; } }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; internal set; }
        public static int frameCount { get; private set; }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            // Unity caps a frame's time at Time.maximumDeltaTime, while here dt is used uncapped,
            // however long the host frame was.
            scaledDelta = dt * timeScale;
            time += scaledDelta;
        }

        internal static void Reset()
        {
            time = unscaledTime = unscaledDeltaTime = scaledDelta = fixedTime = levelLoadTime = 0f;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public static partial class Input
    {
        static readonly HashSet<string> down = new HashSet<string>(), held = new HashSet<string>(), up = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>Host side: a key (KeyCode name) or button (Fire1, Submit, ...) goes down this frame.</summary>
        public static void Press(string name) { down.Add(name); held.Add(name); }
        /// <summary>Host side: the key comes up this frame.</summary>
        public static void Release(string name) { held.Remove(name); up.Add(name); }
        public static void SetAxis(string name, float value) { axes[name] = value; }

        internal static void EndFrame() { down.Clear(); up.Clear(); }
        internal static void Clear() { down.Clear(); held.Clear(); up.Clear(); axes.Clear(); swipeFrame = -1; }

        static string Key(KeyCode k) { return k.ToString(); }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(Key(key)); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(Key(key)); }
        public static bool GetButtonDown(string button) { return down.Contains(button); }
        public static float GetAxis(string axis) { float v; return axes.TryGetValue(axis, out v) ? v : 0f; }
    }

    public enum KeyCode
    {
        Return = 13, Escape = 27, Space = 32, Alpha1 = 49, P = 112,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Menu = 319,
        Mouse0 = 323
    }

    public static class Debug
    {
        /// <summary>Where Debug output goes; the host prints it.</summary>
        public static Action<string> Output = Console.WriteLine;

        internal static void Emit(string line) { Output?.Invoke(line); }

        public static void Log(object message) { Emit("Log: " + message); }
        public static void LogWarning(object message) { Emit("Warning: " + message); }
        public static void LogError(object message) { Emit("Error: " + message); }
    }

    public static partial class Application
    {
        public static void Quit()
        {
            Engine.QuitRequested = true;
            Debug.Emit("Application.Quit");
        }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }
}
