// Stand-in for InControl (not its code): KeyBindingSource, a key (or keys held together) read from UnityEngine.Input.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace InControl
{
    /// <summary>
    /// Down only while every listed key is held, read through UnityEngine.Input with KeyCodes
    /// matched by enum name; its value is 1 or 0.
    /// </summary>
    public class KeyBindingSource : BindingSource
    {
        static readonly Dictionary<Key, KeyCode> keyCodes = new Dictionary<Key, KeyCode>();
        readonly Key[] keys;

        static KeyBindingSource()
        {
            foreach (Key k in Enum.GetValues(typeof(Key)))
            {
                string n = k.ToString();
                if (n.StartsWith("Key")) n = "Alpha" + n.Substring(3);
                else if (n.StartsWith("Pad")) n = "Keypad" + n.Substring(3);
                if (k != Key.None) keyCodes[k] = (KeyCode)Enum.Parse(typeof(KeyCode), n);
            }
        }

        public KeyBindingSource(params Key[] keys) { this.keys = (Key[])keys.Clone(); }

        internal static IEnumerable<Key> AllKeys => keyCodes.Keys;
        internal static KeyCode ToKeyCode(Key key) => keyCodes.TryGetValue(key, out KeyCode c) ? c : KeyCode.None;
        static string KeyName(Key k) => k >= Key.Key0 && k <= Key.Key9 ? ((int)(k - Key.Key0)).ToString() : k.ToString();

        public override string Name => string.Join(" + ", keys.Select(KeyName));
        public override string DeviceName => "Keyboard";
        public override bool GetState(InputDevice inputDevice) => keys.Length > 0 && keys.All(k => k != Key.None && Input.GetKey(ToKeyCode(k)));
        public override float GetValue(InputDevice inputDevice) => GetState(inputDevice) ? 1f : 0f;
        internal override string Code => "Key:" + string.Join("+", keys);
    }
}
