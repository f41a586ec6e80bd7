/*
 * Contract for listening for a new input binding on a device.
 */
namespace InControl
{
	public interface BindingSourceListener
	{
		void Reset();

		BindingSource Listen( BindingListenOptions listenOptions, InputDevice device );
	}
}
