// Stands in for Unity's engine: Input, set by the host (PlayerLoop.SetPointer / SetKey) and sampled at the start of
// each frame. The one pointer is the phone's finger: mouse button 0 and touch 0 at once, as Unity on a phone.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        // What the host has set; the frame reads it in NextFrame.
        internal static Vector2 requestedPosition;
        internal static bool requestedDown;
        internal static readonly HashSet<KeyCode> requestedKeys = new HashSet<KeyCode>();

        private static Vector2 position;
        private static Vector2 delta;
        private static bool down, pressed, released;
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        /// <summary>
        /// This value is stored but never read: at most one touch is ever reported, unlike Unity
        /// with multi-touch on.
        /// </summary>
        public static bool multiTouchEnabled { get; set; }

        public static Vector3 mousePosition { get { return position; } }

        public static bool GetMouseButton(int button) { return button == 0 && down; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && pressed; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && released; }

        // The finger is down, or was lifted this frame (phase Ended).
        public static int touchCount { get { return down || released ? 1 : 0; } }

        public static Touch GetTouch(int index)
        {
            if (index != 0 || touchCount == 0) throw new ArgumentException("Index out of bounds.");
            Touch touch = new Touch();
            touch.fingerId = 0;
            touch.position = position;
            touch.phase = pressed ? TouchPhase.Began : released ? TouchPhase.Ended : delta != Vector2.zero ? TouchPhase.Moved : TouchPhase.Stationary;
            return touch;
        }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        internal static void NextFrame()
        {
            delta = requestedPosition - position;
            position = requestedPosition;
            pressed = requestedDown && !down;
            released = !requestedDown && down;
            down = requestedDown;
            keysDown.Clear();
            foreach (KeyCode k in requestedKeys) if (!keys.Contains(k)) keysDown.Add(k);
            keys.Clear();
            keys.UnionWith(requestedKeys);
        }

        internal static void Reset()
        {
            requestedPosition = position = delta = Vector2.zero;
            requestedDown = down = pressed = released = false;
            requestedKeys.Clear();
            keys.Clear();
            keysDown.Clear();
        }
    }
}
