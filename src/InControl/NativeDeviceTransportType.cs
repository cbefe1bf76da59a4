/*
 * Names how a native device connects, stored as a ushort: Unknown 0, USB 1, Bluetooth 2.
 */
namespace InControl
{
	public enum NativeDeviceTransportType : ushort
	{
		Unknown,
		USB,
		Bluetooth
	}
}
