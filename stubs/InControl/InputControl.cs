// Stand-in for InControl (not its code): InputControl, one control of a device; the host sets its value, read per frame.
namespace InControl
{
    public class InputControl
    {
        float pending;

        public InputControl(InputControlType target) { Target = target; }

        public InputControlType Target { get; }
        public float Value { get; private set; }
        public bool IsPressed => Value > 0.5f;
        public bool WasPressed { get; private set; }
        public bool WasReleased { get; private set; }

        // Host side: the value takes effect at the next frame start.
        public void SetValue(float value) { pending = value; }

        internal void Commit()
        {
            bool was = IsPressed;
            Value = pending;
            WasPressed = IsPressed && !was;
            WasReleased = !IsPressed && was;
        }
    }
}
