// Stand-in of the iOS SDK: the Bluetooth central manager of a device that scans for no peripherals; its state
// stays unknown.
using Foundation;

namespace CoreBluetooth
{
	public class CBCentralManager : NSObject
	{
		public virtual CBCentralManagerState State => CBCentralManagerState.Unknown;
	}

	public enum CBCentralManagerState : long
	{
		Unknown, Resetting, Unsupported, Unauthorized, PoweredOff, PoweredOn,
	}
}
