// Stand-in of the iOS SDK: the delegate of a central manager (the stand-in manager never calls it).
using Foundation;

namespace CoreBluetooth
{
	public abstract class CBCentralManagerDelegate : NSObject
	{
		public abstract void UpdatedState (CBCentralManager central);

		public virtual void DiscoveredPeripheral (CBCentralManager central, CBPeripheral peripheral, NSDictionary advertisementData, NSNumber RSSI) { }
	}
}
