/*
 * Turns one CoreLocation beacon reading into a property bag with an id, name, identifiers, signal
 * strength, distance and a coarse range.
 */
using System;
using CoreGraphics;
using CoreLocation;

namespace Pelvedor
{
	class BeaconScan : PropertyBag
	{
		string id, name, proximityUuid;
		int major, minor, range, rssi;
		double distance;
		int txPower;

		public string Id { set { id = value; } }
		public string Name { set { name = value; } }
		public string ProximityUuid { get { return proximityUuid; } set { proximityUuid = value; } }
		public int Major { get { return major; } set { major = value; } }
		public int Minor { get { return minor; } set { minor = value; } }
		public int Range { set { range = value; } }
		public int Rssi { get { return rssi; } set { rssi = value; } }
		public double Distance { set { distance = value; } }
		public int TXPower { get { return txPower; } set { txPower = value; } }

		static System.Collections.Generic.List<string> known = new System.Collections.Generic.List<string> ();

		/// <summary>
		/// A reading with the skipped UUID leaves every field at its default.
		/// </summary>
		public BeaconScan (CLBeacon other)
		{
			// Skip Estimote's internal dummy identifier
			if (other.ProximityUuid.AsString () == "B9407F30-F5F8-466E-AFF9-25556B57FE6D")
				return;

			// Id and name hold the UUID and major only, so readings that differ only in minor get
			// the same id, for example "BT/<uuid>_5" for major 5.
			var keyString = String.Format ("BT/{0}_{1}", other.ProximityUuid.AsString (), other.Major);

			this.Id = keyString;

			this.Name = String.Format ("Beacon {0}_{1}", other.ProximityUuid.AsString (), other.Major);

			this.ProximityUuid = String.Format ("{0}", other.ProximityUuid.AsString ());
			this.Major = other.Major.Int32Value;
			this.Minor = other.Minor.Int32Value;
			this.Rssi = (int)other.Rssi;
			// Accuracy is cut to a whole number before it is stored, so 2.7 becomes 2.
			this.Distance = (int)other.Accuracy;

			// Immediate, Near and Far map to 1, 2 and 3; Unknown and any other value map to 0.
			switch (other.Proximity) {
			case CLProximity.Immediate:
				this.Range = 1;
				break;
			case CLProximity.Near:
				this.Range = 2;
				break;
			case CLProximity.Far:
				this.Range = 3;
				break;
			default:
				this.Range = 0;
				break;
			}
		}
	}
}
