/*
 * Controller slots One to Four, numbered 0 to 3.
 */
namespace XInputDotNetPure
{
	public enum PlayerIndex
	{
		One = 0,
		Two,
		Three,
		Four,
	}
}
