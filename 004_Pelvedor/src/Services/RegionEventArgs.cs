using System;

namespace Pelvedor.Services
{
	internal class RegionEventArgs :  EventArgs
	{
		/// <summary>
		/// These setters and reads are public to the assembly, so subscribers can
		/// use the values.
		/// </summary>
		internal double Latitude
		{
			set;
			get;
		}

		internal double Longitude
		{
			set;
			get;
		}

		internal double Radius
		{
			set;
			get;
		}

		internal string Name
		{
			set;
			get;
		}

		/// <summary>
		/// Private so instances always come through the full constructor.
		/// </summary>
		/// <summary>
		/// The region watched with StartReceivingLocationChanges that was entered or left; null
		/// for a region watched by name only.
		/// </summary>
		internal object Region { get; set; }

		private RegionEventArgs()
		{
		}

		public RegionEventArgs(double latitude, double longitude, double radius, string name)
		{
			Latitude = latitude;
			Longitude = longitude;
			Radius = radius;
			Name = name;
		}
	}
}
