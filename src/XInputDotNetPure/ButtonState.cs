/*
 * State of a controller button: Pressed is 0 and Released is 1.
 */
namespace XInputDotNetPure
{
	public enum ButtonState
	{
		Pressed,
		Released
	}
}
