// Stand-in for InControl (not its code): DeviceBindingSource, a controller control read from the action set's device.
namespace InControl
{
    public class DeviceBindingSource : BindingSource
    {
        public DeviceBindingSource(InputControlType control) { Control = control; }

        public InputControlType Control { get; }
        public override string Name => Control.ToString();
        public override string DeviceName => "Controller";
        public override bool GetState(InputDevice inputDevice) => inputDevice != null && inputDevice.GetControl(Control).IsPressed;
        public override float GetValue(InputDevice inputDevice) => inputDevice != null ? inputDevice.GetControl(Control).Value : 0f;
        internal override string Code => "Device:" + Control;
    }
}
