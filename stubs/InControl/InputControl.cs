// Stand-in for InControl (not its code): InputControl, one control of a device. No controller is attached here, so every control stays at rest.
namespace InControl
{
    public class InputControl
    {
        public InputControl(InputControlType target) { Target = target; }

        public InputControlType Target { get; }
        public float Value => 0f;
        public bool IsPressed => Value > 0.5f;
        public bool WasPressed => false;
    }
}
