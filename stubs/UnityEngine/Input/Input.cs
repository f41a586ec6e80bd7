// Stand-in for UnityEngine (not Unity's code): Input, keys/mouse/axes set by the host, with per-frame down/up edges.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), tapped = new HashSet<KeyCode>();
        static HashSet<KeyCode> frameHeld = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axisOverride = new Dictionary<string, float>();
        static Vector3 lastMousePosition, mouseDelta;

        static Input() { FrameLoop.FrameStarted += BeginFrame; }

        internal static void EnsureHooked() { }

        // A key set since the last frame counts as held during this frame (even if already released again).
        static void BeginFrame()
        {
            var now = new HashSet<KeyCode>(held);
            now.UnionWith(tapped);
            tapped.Clear();
            down.Clear(); up.Clear();
            foreach (var k in now) if (!frameHeld.Contains(k)) down.Add(k);
            foreach (var k in frameHeld) if (!now.Contains(k)) up.Add(k);
            frameHeld = now;
            mouseDelta = mousePosition - lastMousePosition;
            lastMousePosition = mousePosition;
        }

        public static Vector3 mousePosition { get; set; }
        public static bool anyKey => frameHeld.Count > 0;
        public static bool anyKeyDown => down.Count > 0;

        public static bool GetKey(KeyCode key) => frameHeld.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetKey(string name) => GetKey(KeyFromName(name));
        public static bool GetKeyDown(string name) => GetKeyDown(KeyFromName(name));
        public static bool GetKeyUp(string name) => GetKeyUp(KeyFromName(name));
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static string[] GetJoystickNames() => new string[0];

        public static float GetAxis(string axisName) => GetAxisRaw(axisName);

        public static float GetAxisRaw(string axisName)
        {
            if (axisOverride.TryGetValue(axisName, out float v)) return v;
            switch (axisName)
            {
                case "Horizontal": return Dir(KeyCode.D, KeyCode.RightArrow) - Dir(KeyCode.A, KeyCode.LeftArrow);
                case "Vertical": return Dir(KeyCode.W, KeyCode.UpArrow) - Dir(KeyCode.S, KeyCode.DownArrow);
                case "Mouse X": return mouseDelta.x * 0.1f;
                case "Mouse Y": return mouseDelta.y * 0.1f;
                case "Mouse ScrollWheel": return 0f;
            }
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }

        static float Dir(KeyCode a, KeyCode b) => GetKey(a) || GetKey(b) ? 1f : 0f;

        static KeyCode KeyFromName(string name)
        {
            string n = (name ?? "").ToLowerInvariant();
            if (n.Length == 1 && n[0] >= ' ' && n[0] < 127 && Enum.IsDefined(typeof(KeyCode), (int)n[0])) return (KeyCode)n[0];
            if (n.Length == 3 && n[0] == '[' && n[2] == ']' && char.IsDigit(n[1])) return KeyCode.Keypad0 + (n[1] - '0');
            if (n.StartsWith("mouse ") && int.TryParse(n.Substring(6), out int m) && m >= 0 && m <= 6) return KeyCode.Mouse0 + m;
            if (n.Length >= 2 && n[0] == 'f' && int.TryParse(n.Substring(1), out int f) && f >= 1 && f <= 15) return KeyCode.F1 + (f - 1);
            switch (n)
            {
                case "up": return KeyCode.UpArrow; case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow; case "right": return KeyCode.RightArrow;
                case "space": return KeyCode.Space; case "return": return KeyCode.Return; case "enter": return KeyCode.KeypadEnter;
                case "escape": return KeyCode.Escape; case "tab": return KeyCode.Tab; case "backspace": return KeyCode.Backspace;
                case "delete": return KeyCode.Delete; case "insert": return KeyCode.Insert; case "home": return KeyCode.Home;
                case "end": return KeyCode.End; case "page up": return KeyCode.PageUp; case "page down": return KeyCode.PageDown;
                case "left shift": return KeyCode.LeftShift; case "right shift": return KeyCode.RightShift;
                case "left ctrl": return KeyCode.LeftControl; case "right ctrl": return KeyCode.RightControl;
                case "left alt": return KeyCode.LeftAlt; case "right alt": return KeyCode.RightAlt;
            }
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        // Host side (not Unity API).
        public static void SetKey(KeyCode key, bool isDown)
        {
            if (isDown) { held.Add(key); tapped.Add(key); }
            else held.Remove(key);
        }

        public static void SetMouseButton(int button, bool isDown) => SetKey(KeyCode.Mouse0 + button, isDown);

        public static void SetAxis(string axisName, float value) => axisOverride[axisName] = value;

        public static void ResetAll()
        {
            held.Clear(); tapped.Clear(); frameHeld.Clear(); down.Clear(); up.Clear(); axisOverride.Clear();
            mousePosition = lastMousePosition = mouseDelta = Vector3.zero;
        }
    }
}
