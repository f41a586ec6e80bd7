// Stand-in for InControl (not its code): BindingSource, an input an action is bound to; equal by kind and content.
using System;

namespace InControl
{
    public abstract class BindingSource : InputControlSource, IEquatable<BindingSource>
    {
        public abstract string Name { get; }
        public abstract string DeviceName { get; }
        public abstract float GetValue(InputDevice inputDevice);
        public abstract bool GetState(InputDevice inputDevice);

        // Plain text form used by PlayerActionSet.Save/Load, e.g. "Key:A", "Mouse:LeftButton", "Device:Action1".
        internal abstract string Code { get; }

        /// <summary>
        /// Bindings here travel as "kind:value" text and unknown or unparsable codes give null.
        /// InControl's sources save and load themselves through a binary writer and reader instead.
        /// </summary>
        internal static BindingSource FromCode(string code)
        {
            int colon = code.IndexOf(':');
            if (colon < 0) return null;
            string kind = code.Substring(0, colon), value = code.Substring(colon + 1);
            switch (kind)
            {
                case "Key":
                    string[] parts = value.Split('+');
                    var keys = new Key[parts.Length];
                    for (int i = 0; i < parts.Length; i++) if (!Enum.TryParse(parts[i], out keys[i])) return null;
                    return new KeyBindingSource(keys);
                case "Mouse": return Enum.TryParse(value, out Mouse m) ? new MouseBindingSource(m) : null;
                case "Device": return Enum.TryParse(value, out InputControlType c) ? new DeviceBindingSource(c) : null;
            }
            return null;
        }

        public bool Equals(BindingSource other) => other is object && other.GetType() == GetType() && other.Code == Code;
        public override bool Equals(object obj) => Equals(obj as BindingSource);
        public override int GetHashCode() => Code.GetHashCode();
        public override string ToString() => DeviceName + ": " + Name;
        public static bool operator ==(BindingSource a, BindingSource b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(BindingSource a, BindingSource b) => !(a == b);
    }
}
