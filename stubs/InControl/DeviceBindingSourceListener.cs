// Stand-in for InControl (not its code): DeviceBindingSourceListener, offers the first device control pressed this frame.
namespace InControl
{
    public class DeviceBindingSourceListener : BindingSourceListener
    {
        public void Reset() { }

        public BindingSource Listen(BindingListenOptions listenOptions, InputDevice device)
        {
            if (device == null || !(device.IsKnown ? listenOptions.IncludeControllers : listenOptions.IncludeUnknownControllers)) return null;
            foreach (InputControl control in device.Controls)
                if (control.WasPressed) return new DeviceBindingSource(control.Target);
            return null;
        }
    }
}
