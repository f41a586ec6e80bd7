// Stand-in for InControl (not its code): InputManager, the devices (a keyboard/mouse one by default) and the per-frame update of devices and action sets.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace InControl
{
    public static class InputManager
    {
        static readonly List<InputDevice> devices = new List<InputDevice>();
        static readonly List<WeakReference<PlayerActionSet>> sets = new List<WeakReference<PlayerActionSet>>();
        static InputDevice activeDevice;

        static InputManager()
        {
            Input.EnsureHooked(); // Input's own snapshot runs first at each frame start.
            devices.Add(activeDevice = new InputDevice("Keyboard/Mouse", false));
            FrameLoop.FrameStarted += Update;
        }

        public static InputDevice ActiveDevice => activeDevice;
        public static ReadOnlyCollection<InputDevice> Devices => devices.AsReadOnly();

        // Host side: a device to read controller bindings from; it becomes the active device.
        public static void AttachDevice(InputDevice device)
        {
            if (!devices.Contains(device)) devices.Add(device);
            activeDevice = device;
        }

        public static void DetachDevice(InputDevice device)
        {
            if (devices.Count > 1 && devices.Remove(device) && activeDevice == device) activeDevice = devices[devices.Count - 1];
        }

        internal static void Register(PlayerActionSet set) => sets.Add(new WeakReference<PlayerActionSet>(set));

        static void Update()
        {
            foreach (var d in devices) d.Commit();
            sets.RemoveAll(w => !w.TryGetTarget(out _));
            foreach (var w in sets.ToArray()) if (w.TryGetTarget(out var set)) set.Update();
        }
    }
}
