// Stand-in of the iOS SDK: a ranged beacon, kept as its values (a device without Bluetooth never ranges one).
using System;
using Foundation;

namespace CoreLocation
{
	public class CLBeacon : NSObject
	{
		public CLBeacon (NSUuid proximityUuid, NSNumber major, NSNumber minor, CLProximity proximity, double accuracy, nint rssi)
		{
			ProximityUuid = proximityUuid;
			Major = major;
			Minor = minor;
			Proximity = proximity;
			Accuracy = accuracy;
			Rssi = rssi;
		}

		public virtual NSUuid ProximityUuid { get; }
		public virtual NSNumber Major { get; }
		public virtual NSNumber Minor { get; }
		public virtual CLProximity Proximity { get; }
		public virtual double Accuracy { get; }
		public virtual nint Rssi { get; }
	}

	public enum CLProximity : long
	{
		Unknown, Immediate, Near, Far,
	}
}
