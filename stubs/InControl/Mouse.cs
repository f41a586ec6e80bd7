// Stand-in for InControl (not its code): Mouse, the mouse buttons a MouseBindingSource can hold.
namespace InControl
{
    public enum Mouse
    {
        None, LeftButton, RightButton, MiddleButton, Button4, Button5, Button6, Button7
    }
}
