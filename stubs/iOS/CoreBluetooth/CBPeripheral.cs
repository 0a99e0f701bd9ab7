// Stand-in of the iOS SDK: a Bluetooth peripheral, kept as its name (the stand-in device discovers none).
using Foundation;

namespace CoreBluetooth
{
	public class CBPeripheral : NSObject
	{
		public virtual string Name { get; }
	}
}
