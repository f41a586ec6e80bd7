// Stand-in for UnityEngine (not Unity's code): Input, keys and mouse set by the host, with per-frame down edges.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), tapped = new HashSet<KeyCode>();
        static HashSet<KeyCode> frameHeld = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        static Input() { FrameLoop.FrameStarted += BeginFrame; }

        internal static void EnsureHooked() { }

        // A key set since the last frame counts as held during this frame (even if already released again).
        static void BeginFrame()
        {
            var now = new HashSet<KeyCode>(held);
            now.UnionWith(tapped);
            tapped.Clear();
            down.Clear();
            foreach (var k in now) if (!frameHeld.Contains(k)) down.Add(k);
            frameHeld = now;
        }

        public static Vector3 mousePosition { get; set; }
        public static bool anyKey => frameHeld.Count > 0;

        public static bool GetKey(KeyCode key) => frameHeld.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);

        // Host side (not Unity API).
        public static void SetKey(KeyCode key, bool isDown)
        {
            if (isDown) { held.Add(key); tapped.Add(key); }
            else held.Remove(key);
        }

        public static void SetMouseButton(int button, bool isDown) => SetKey(KeyCode.Mouse0 + button, isDown);

        public static void ResetAll()
        {
            held.Clear(); tapped.Clear(); frameHeld.Clear(); down.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
