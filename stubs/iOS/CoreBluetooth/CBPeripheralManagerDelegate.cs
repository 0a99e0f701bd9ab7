// Stand-in of the iOS SDK: the delegate of a peripheral manager (the stand-in manager never calls it).
using Foundation;

namespace CoreBluetooth
{
	public abstract class CBPeripheralManagerDelegate : NSObject
	{
		public virtual void AdvertisingStarted (CBPeripheralManager peripheral, NSError error) { }

		public abstract void StateUpdated (CBPeripheralManager peripheral);
	}
}
