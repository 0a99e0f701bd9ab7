// Stand-in of the iOS SDK: the Bluetooth peripheral manager of a device that advertises nothing: its state stays
// unknown and advertising never starts.
using System;
using Foundation;

namespace CoreBluetooth
{
	public class CBPeripheralManager : NSObject
	{
		public CBPeripheralManager () { }

		public virtual CBPeripheralManagerState State => CBPeripheralManagerState.Unknown;

		public event EventHandler<NSErrorEventArgs> AdvertisingStarted { add { } remove { } }
	}

	public enum CBPeripheralManagerState : long
	{
		Unknown, Resetting, Unsupported, Unauthorized, PoweredOff, PoweredOn,
	}
}
