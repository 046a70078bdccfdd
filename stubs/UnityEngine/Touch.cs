// Stand-in for the Unity engine's touch and mouse input and key names (Input.touchCount,
// Input.GetTouch, Touch, Input.GetKeyDown(string), Input.GetMouseButtonDown): not Unity. The host's
// swipe puts one finger on the screen for one frame, moved by the swipe's delta in that frame;
// mouse button 0 is the key Mouse0, and a key name such as "space" is its KeyCode, as Unity names them.
using System;

namespace UnityEngine
{
    public struct Touch
    {
        public Vector2 deltaPosition;
    }

    public static partial class Input
    {
        static Touch swipe;
        static int swipeFrame = -1;

        /// <summary>Host side: one finger drags by delta pixels during the next frame.</summary>
        public static void Swipe(Vector2 delta)
        {
            swipe = new Touch { deltaPosition = delta };
            swipeFrame = Time.frameCount + 1;
        }

        public static int touchCount { get { return swipeFrame == Time.frameCount ? 1 : 0; } }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touchCount) throw new ArgumentException("Index out of bounds.");
            return swipe;
        }

        public static bool GetKeyDown(string name)
        {
            KeyCode key;
            if (!Enum.TryParse(name, true, out key)) throw new ArgumentException("Input Key named: " + name + " is unknown");
            return GetKeyDown(key);
        }

        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
    }
}
