/*
 * Source that reads an analog value and a pressed state from a device.
 */
namespace InControl
{
	public interface InputControlSource
	{
		float GetValue( InputDevice inputDevice );

		bool  GetState( InputDevice inputDevice );
	}
}
