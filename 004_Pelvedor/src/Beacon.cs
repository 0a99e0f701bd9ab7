/*
 * Holds one beacon's identity (proximity UUID, major and minor, set only by the constructor) and
 * the latest state that BeaconProvider measures for it. The signal values and timestamps can only
 * be written from outside. Range and RangePrevious are read and written by the provider's ranging
 * code.
 */
using System;
using System.Diagnostics;

namespace Pelvedor
{
	/// <summary>
	/// Proxy class for a specific beacon
	/// </summary>
	[DebuggerDisplay("{ProximityUuid}:{Major}:{Minor}")]
	internal class Beacon
	{
		private string proximityUuid;
		private int major;
		private int minor;
		private float rssi;
		private float txPower;
		/// <summary>
		/// Range codes written by BeaconProvider are 0, 1 and 2 for Immediate, Near and Far, -1 for
		/// unknown or exit, and 4 when a list item has OnEntry set.
		/// </summary>
		public int Range;
		private int rangePrevious;

		public string ProximityUuid
		{
			get { return this.proximityUuid; }
			private set { this.proximityUuid = value; }
		}

		public int Major
		{
			get { return this.major; }
			private set { this.major = value; }
		}

		public int Minor
		{
			get { return this.minor; }
			private set { this.minor = value; }
		}

		public DateTime LastSeen { private get; set; }

		public float Rssi
		{
			set { this.rssi = value; }
		}

		public float TxPower
		{
			set { this.txPower = value; }
		}

		public int RangePrevious
		{
			get { return this.rangePrevious; }
			set { this.rangePrevious = value; }

		}

		public DateTime RangeUpdated { private get; set; }

		public Beacon(string proximityuuid, int major, int minor)
		{
			ProximityUuid = proximityuuid;
			this.major = major;
			this.minor = minor;
		}
	}
}
