// Stand-in for InControl (not its code): InputManager, the keyboard/mouse device and the per-frame update of action sets.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
    public static class InputManager
    {
        static readonly List<WeakReference<PlayerActionSet>> sets = new List<WeakReference<PlayerActionSet>>();
        static InputDevice activeDevice;

        static InputManager()
        {
            Input.EnsureHooked(); // Input's own snapshot runs first at each frame start.
            activeDevice = new InputDevice(false);   // the keyboard/mouse device
            FrameLoop.FrameStarted += Update;
        }

        public static InputDevice ActiveDevice => activeDevice;

        internal static void Register(PlayerActionSet set) => sets.Add(new WeakReference<PlayerActionSet>(set));

        static void Update()
        {
            sets.RemoveAll(w => !w.TryGetTarget(out _));
            foreach (var w in sets.ToArray()) if (w.TryGetTarget(out var set)) set.Update();
        }
    }
}
