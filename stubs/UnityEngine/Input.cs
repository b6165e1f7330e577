// Engine stand-in: mouse button 0, one touch that also drives the mouse (as on a phone) and key
// releases, set by the host before each frame.
#nullable disable
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { None, Escape }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static bool pressedNext, pressed, wasPressed;
        static Vector2 pointerNext, pointer;
        static readonly HashSet<KeyCode> keysUpNext = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        static Touch[] currentTouches = new Touch[0];

        /// <summary>Host side: where the finger (and mouse) is for the next frame, and whether it is down.</summary>
        public static void SetPointer(Vector2 screenPosition, bool isPressed)
        {
            pointerNext = screenPosition;
            pressedNext = isPressed;
        }

        /// <summary>Host side: the key counts as released during the next frame.</summary>
        public static void ReleaseKey(KeyCode key) => keysUpNext.Add(key);

        internal static void Reset()
        {
            pressedNext = pressed = wasPressed = false;
            keysUpNext.Clear();
            keysUp.Clear();
            currentTouches = new Touch[0];
        }

        internal static void BeginFrame()
        {
            wasPressed = pressed;
            pressed = pressedNext;
            Vector2 last = pointer;
            pointer = pointerNext;
            keysUp.Clear();
            keysUp.UnionWith(keysUpNext);
            keysUpNext.Clear();
            if (!pressed && !wasPressed) { currentTouches = new Touch[0]; return; }
            TouchPhase phase = !wasPressed ? TouchPhase.Began : !pressed ? TouchPhase.Ended
                : pointer == last ? TouchPhase.Stationary : TouchPhase.Moved;
            currentTouches = new[] { new Touch { position = pointer, phase = phase } };
        }

        public static Vector3 mousePosition => pointer;
        public static bool GetMouseButton(int button) => button == 0 && pressed;
        public static bool GetMouseButtonDown(int button) => button == 0 && pressed && !wasPressed;
        public static bool GetMouseButtonUp(int button) => button == 0 && !pressed && wasPressed;
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
        public static Touch[] touches => (Touch[])currentTouches.Clone();
        public static int touchCount => currentTouches.Length;
    }
}
