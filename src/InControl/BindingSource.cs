/*
 * Defines how bindings are captured: a listener can be reset and then return a captured source for
 * a device, or give a rejection reason.
 */
namespace InControl
{
	public interface BindingSourceListener
	{
		void Reset();
		/// <summary>
		/// Gets the listen options and the device to watch, and returns a BindingSource whose kind
		/// is one of the BindingSourceType values.
		/// </summary>
		BindingSource Listen( BindingListenOptions listenOptions, InputDevice device );
	}

	public enum BindingSourceRejectionType
	{
		None = 0,
		DuplicateBindingOnAction = 1,
		DuplicateBindingOnActionSet = 2
	}

	public enum BindingSourceType
	{
		None = 0,
		DeviceBindingSource = 1,
		KeyBindingSource = 2,
		MouseBindingSource = 3,
		UnknownDeviceBindingSource = 4
	}
}
