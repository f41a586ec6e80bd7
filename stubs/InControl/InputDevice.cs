// Stand-in for InControl (not its code): InputDevice, a device holding InputControls by type.
using System.Collections.Generic;
using System.Linq;

namespace InControl
{
    /// <summary>
    /// GetControl creates and keeps a missing control on demand, where InControl returns its null
    /// control instead.
    /// </summary>
    public class InputDevice
    {
        readonly SortedDictionary<InputControlType, InputControl> controls = new SortedDictionary<InputControlType, InputControl>();

        public InputDevice(bool isKnown) { IsKnown = isKnown; }

        public bool IsKnown { get; }
        public IEnumerable<InputControl> Controls => controls.Values;
        internal bool AnyControlIsPressed => controls.Values.Any(c => c.IsPressed);

        public InputControl GetControl(InputControlType type)
        {
            if (!controls.TryGetValue(type, out InputControl c)) controls[type] = c = new InputControl(type);
            return c;
        }
    }
}
