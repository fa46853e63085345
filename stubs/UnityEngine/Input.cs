// Stand-in for the Unity engine's Input (UnityEngine): no touches, only the mouse (which the game's touch
// input turns into taps) and a released key, which the player's window feeds in with PressMouse,
// ReleaseMouse and ReleaseKey, seen by the game on the next frame.
using System;

namespace UnityEngine
{
    public static class Input
    {
        private static Vector3 _mousePosition;
        private static bool _mouseHeld;
        private static int _mouseDownFrame = -1;
        private static int _mouseUpFrame = -1;
        private static KeyCode _keyUp;
        private static int _keyUpFrame = -1;

        public static Vector3 mousePosition { get { return _mousePosition; } }
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }

        // The left button goes down at a screen point (pixels from the bottom left), or up.
        public static void PressMouse(Vector3 position)
        {
            _mousePosition = position;
            _mouseHeld = true;
            _mouseDownFrame = Time.frameCount + 1;
        }

        public static void ReleaseMouse()
        {
            _mouseHeld = false;
            _mouseUpFrame = Time.frameCount + 1;
        }

        public static void ReleaseKey(KeyCode key)
        {
            _keyUp = key;
            _keyUpFrame = Time.frameCount + 1;
        }

        internal static void Reset()
        {
            _keyUpFrame = -1;
            _mousePosition = Vector3.zero;
            _mouseHeld = false;
            _mouseDownFrame = -1;
            _mouseUpFrame = -1;
        }

        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetKeyUp(KeyCode key) { return key == _keyUp && _keyUpFrame == Time.frameCount; }
        public static bool GetMouseButton(int button) { return button == 0 && _mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && _mouseDownFrame == Time.frameCount; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && _mouseUpFrame == Time.frameCount; }
        public static float GetAxis(string axisName) { return 0f; }

        public static Touch GetTouch(int index)
        {
            throw new ArgumentOutOfRangeException(nameof(index), "Index out of bounds: there are no touches.");
        }
    }
}
