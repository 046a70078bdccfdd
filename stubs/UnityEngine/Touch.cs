// Stand-in for the Unity engine's touch and mouse input and key names (Input.touchCount,
// Input.GetTouch, Touch, Input.GetKeyDown(string), Input.GetMouseButtonDown): not Unity. The host
// has no touch screen, so there are no touches; mouse button N is the key MouseN, and a key name
// such as "space" is its KeyCode, as Unity names them.
using System;

namespace UnityEngine
{
    public struct Touch
    {
        public Vector2 deltaPosition;
    }

    public static partial class Input
    {
        public static int touchCount { get { return 0; } }

        public static Touch GetTouch(int index)
        {
            throw new ArgumentException("Index out of bounds.");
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
