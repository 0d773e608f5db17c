// Stand-in for Unity's Input: keys, buttons and the mouse as fed by EngineHost, edges per frame; no touches.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
        A = 97,
        D = 100,
        S = 115,
        W = 119
    }

    public enum TouchPhase
    {
        Began,
        Ended = 3,
        Canceled
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static readonly HashSet<string> _pending = new HashSet<string>();
        private static HashSet<string> _held = new HashSet<string>();
        private static HashSet<string> _previous = new HashSet<string>();
        internal static readonly Queue<(Vector3, bool)> _mouseQueue = new Queue<(Vector3, bool)>();
        private static bool _mouseHeld;
        private static bool _mouseWasHeld;

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }

        public static bool GetKey(KeyCode key) { return _held.Contains("key:" + key); }
        public static bool GetKeyDown(KeyCode key) { return Down("key:" + key); }
        public static bool GetKeyUp(KeyCode key) { return Up("key:" + key); }
        /// <summary>
        /// An unknown button name simply reads false. Unity throws an ArgumentException for a
        /// button not set up in its input settings.
        /// </summary>
        public static bool GetButtonDown(string name) { return Down("button:" + name); }
        /// <summary>
        /// Only the left button (0) exists here, and any other index is false. Unity also reports
        /// buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && _mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && _mouseHeld && !_mouseWasHeld; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !_mouseHeld && _mouseWasHeld; }

        private static bool Down(string id) { return _held.Contains(id) && !_previous.Contains(id); }
        private static bool Up(string id) { return !_held.Contains(id) && _previous.Contains(id); }

        /// <summary>At the start of a frame: the pressed keys and buttons are held for this frame only; one queued mouse state applies.</summary>
        internal static void BeginFrame()
        {
            _previous = _held;
            _held = new HashSet<string>(_pending);
            _pending.Clear();
            _mouseWasHeld = _mouseHeld;
            if (_mouseQueue.Count > 0)
            {
                var (pos, down) = _mouseQueue.Dequeue();
                mousePosition = pos;
                _mouseHeld = down;
            }
        }

        internal static void Reset()
        {
            _pending.Clear();
            _held.Clear();
            _previous.Clear();
            _mouseQueue.Clear();
            _mouseHeld = _mouseWasHeld = false;
            mousePosition = Vector3.zero;
        }
    }
}
