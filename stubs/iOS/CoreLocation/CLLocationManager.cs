// Stand-in of the iOS SDK: the location manager of a device without GPS or Bluetooth: location services are
// off, ranging is not available, no fix and no region event ever arrives, until the host gives the device a
// fix (`location LAT,LON`, or SetDeviceLocation): then location services are on, the managers that update
// their location (or asked for one) get it, and a fix that enters or leaves a monitored region raises its event.
// Beacons are ranged, but none is in range until the host brings one (`beacon UUID MAJOR MINOR PROXIMITY`): then
// the managers ranging a region of that UUID get it.
using System;
using Foundation;

namespace CoreLocation
{
	public class CLLocationManager : NSObject
	{
		public CLLocationManager () { }

		public static bool LocationServicesEnabled => deviceLocation != null;
		public static bool HeadingAvailable => false;
		public static bool SignificantLocationChangeMonitoringAvailable => false;
		public static bool IsRangingAvailable => true;
		public static bool IsMonitoringAvailable (Type regionClass) => false;
		public static CLAuthorizationStatus Status => deviceLocation != null ? CLAuthorizationStatus.AuthorizedWhenInUse : CLAuthorizationStatus.Restricted;

		public virtual NSObject Delegate { get; set; }
		public virtual double DesiredAccuracy { get; set; } = CLLocation.AccuracyBest;
		public virtual double DistanceFilter { get; set; } = -1;
		public virtual bool PausesLocationUpdatesAutomatically { get; set; } = true;
		public virtual bool AllowsBackgroundLocationUpdates { get; set; }
		public virtual CLLocation Location => deviceLocation;
		public virtual double MaximumRegionMonitoringDistance => -1;
		public virtual NSSet MonitoredRegions => new NSSet ();
		public virtual NSSet RangedRegions => new NSSet ();

		public virtual void RequestWhenInUseAuthorization () { }
		public virtual void RequestAlwaysAuthorization () { }
		public virtual void StartUpdatingLocation ()
		{
			if (updating)
				return;
			updating = true;
			Listen ();
			if (deviceLocation != null)
				BeginInvokeOnMainThread (() => HandleDeviceLocationChanged (null, EventArgs.Empty));
		}
		public virtual void StopUpdatingLocation ()
		{
			updating = false;
			if (!requested && monitored.Count == 0)
				DeviceLocationChanged -= HandleDeviceLocationChanged;
		}
		public virtual void RequestLocation ()
		{
			if (requested)
				return;
			requested = true;
			Listen ();
			if (deviceLocation != null)
				BeginInvokeOnMainThread (() => HandleDeviceLocationChanged (null, EventArgs.Empty));
		}
		public virtual void StartMonitoringSignificantLocationChanges () { }
		public virtual void StopMonitoringSignificantLocationChanges () { }
		public virtual void StartUpdatingHeading () { }
		public virtual void StopUpdatingHeading () { }
		public virtual void StartMonitoring (CLRegion region)
		{
			if (region == null)
				return;
			Listen ();
			monitored [region] = deviceLocation != null && region.Contains (deviceLocation.Coordinate);
		}

		public virtual void StopMonitoring (CLRegion region)
		{
			if (region == null || !monitored.Remove (region))
				return;
			if (monitored.Count == 0 && !updating && !requested)
				DeviceLocationChanged -= HandleDeviceLocationChanged;
		}
		public virtual void RequestState (CLRegion region) { }
		public virtual void StartRangingBeacons (CLBeaconRegion region)
		{
			if (region == null)
				return;
			lock (rangingManagers) {
				ranged.Add (region);
				rangingApplication = UIKit.UIApplication.SharedApplication;
				if (!rangingManagers.Contains (this))
					rangingManagers.Add (this);
			}
		}
		public virtual void StopRangingBeacons (CLBeaconRegion region)
		{
			lock (rangingManagers) {
				ranged.Remove (region);
				if (ranged.Count == 0)
					rangingManagers.Remove (this);
			}
		}

		public event EventHandler<CLLocationsUpdatedEventArgs> LocationsUpdated;
		public event EventHandler<NSErrorEventArgs> Failed { add { } remove { } }
		public event EventHandler<CLAuthorizationChangedEventArgs> AuthorizationChanged { add { } remove { } }
		public event EventHandler<CLRegionEventArgs> RegionEntered;
		public event EventHandler<CLRegionEventArgs> RegionLeft;
		public event EventHandler<CLRegionStateDeterminedEventArgs> DidDetermineState { add { } remove { } }
		public event EventHandler<CLRegionBeaconsRangedEventArgs> DidRangeBeacons;
		public event EventHandler<CLRegionBeaconsFailedEventArgs> RangingBeaconsDidFailForRegion { add { } remove { } }
		public event EventHandler<CLRegionErrorEventArgs> MonitoringFailed { add { } remove { } }
		public event EventHandler<CLRegionEventArgs> DidStartMonitoringForRegion { add { } remove { } }

		static CLLocation deviceLocation;
		bool updating;
		bool requested;

		/// <summary>Takes the device's fixes (once, however many of the manager's uses want them).</summary>
		void Listen ()
		{
			DeviceLocationChanged -= HandleDeviceLocationChanged;
			DeviceLocationChanged += HandleDeviceLocationChanged;
		}
		// The monitored regions, each with whether the device was inside at the last fix.
		readonly System.Collections.Generic.Dictionary<CLRegion, bool> monitored = new System.Collections.Generic.Dictionary<CLRegion, bool> ();

		/// <summary>Raised when the host gives the device another fix.</summary>
		internal static event EventHandler DeviceLocationChanged;

		internal static CLLocation DeviceLocation => deviceLocation;

		/// <summary>Stand-in only: the device's location fix from now on (null: no fix again), as its GPS would give it.</summary>
		public static void SetDeviceLocation (CLLocation location)
		{
			deviceLocation = location;
			DeviceLocationChanged?.Invoke (null, EventArgs.Empty);
		}

		/// <summary>The host's `location LAT,LON`: the device gets that fix.</summary>
		internal static string HostLocation (string argument)
		{
			var parts = (argument ?? "").Split (',');
			double latitude, longitude;
			if (parts.Length != 2
				|| !double.TryParse (parts [0].Trim (), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out latitude)
				|| !double.TryParse (parts [1].Trim (), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out longitude)
				|| Math.Abs (latitude) > 90 || Math.Abs (longitude) > 180)
				return "location LAT,LON (degrees, e.g. location 52.37,4.89)";
			SetDeviceLocation (new CLLocation (latitude, longitude));
			return null;
		}

		void HandleDeviceLocationChanged (object sender, EventArgs e)
		{
			if (deviceLocation == null)
				return;
			var once = requested && !updating;
			if (requested) {
				requested = false;
				if (!updating && monitored.Count == 0)
					DeviceLocationChanged -= HandleDeviceLocationChanged;
			}
			if (updating || once)
				LocationsUpdated?.Invoke (this, new CLLocationsUpdatedEventArgs (new [] { deviceLocation }));
			foreach (var region in new System.Collections.Generic.List<CLRegion> (monitored.Keys)) {
				var inside = region.Contains (deviceLocation.Coordinate);
				if (inside == monitored [region])
					continue;
				monitored [region] = inside;
				if (inside && region.NotifyOnEntry)
					RegionEntered?.Invoke (this, new CLRegionEventArgs (region));
				else if (!inside && region.NotifyOnExit)
					RegionLeft?.Invoke (this, new CLRegionEventArgs (region));
			}
		}

		// The beacon regions this manager ranges (for the application that was running then), and the managers that
		// range any; a manager of an application that has ended gets no beacon.
		readonly System.Collections.Generic.List<CLBeaconRegion> ranged = new System.Collections.Generic.List<CLBeaconRegion> ();
		UIKit.UIApplication rangingApplication;
		static readonly System.Collections.Generic.List<CLLocationManager> rangingManagers = new System.Collections.Generic.List<CLLocationManager> ();

		/// <summary>The host's `beacon UUID MAJOR MINOR PROXIMITY`: that beacon is in range (Immediate, Near or Far;
		/// Unknown: out of range); each manager ranging a region that holds it gets it, on the main thread.</summary>
		internal static string HostBeacon (string argument)
		{
			const string usage = "beacon UUID MAJOR MINOR PROXIMITY (Immediate, Near, Far or Unknown), e.g. beacon B9407F30-F5F8-466E-AFF9-25556B57FE6E 1 2 Near";
			var parts = (argument ?? "").Split (new [] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			Guid uuid;
			ushort major, minor;
			CLProximity proximity;
			if (parts.Length != 4 || !Guid.TryParse (parts [0], out uuid) || !ushort.TryParse (parts [1], out major) || !ushort.TryParse (parts [2], out minor)
				|| !Enum.TryParse (parts [3], true, out proximity) || !Enum.IsDefined (typeof (CLProximity), proximity))
				return usage;
			var id = new NSUuid (uuid.ToString ());
			var rssi = proximity == CLProximity.Immediate ? -45 : proximity == CLProximity.Near ? -65 : proximity == CLProximity.Far ? -85 : 0;
			var accuracy = proximity == CLProximity.Immediate ? 0.2 : proximity == CLProximity.Near ? 1.5 : proximity == CLProximity.Far ? 8.0 : -1.0;
			var beacon = new CLBeacon (id, NSNumber.FromInt32 (major), NSNumber.FromInt32 (minor), proximity, accuracy, rssi);
			System.Collections.Generic.List<CLLocationManager> managers;
			lock (rangingManagers) {
				rangingManagers.RemoveAll (m => m.rangingApplication != UIKit.UIApplication.SharedApplication);
				managers = new System.Collections.Generic.List<CLLocationManager> (rangingManagers);
			}
			foreach (var manager in managers)
				foreach (var region in manager.ranged.ToArray ()) {
					if (!region.ProximityUuid.Equals (id) || region.Major != null && region.Major.Int32Value != major || region.Minor != null && region.Minor.Int32Value != minor)
						continue;
					var ranging = manager;
					var holding = region;
					ranging.BeginInvokeOnMainThread (() => ranging.DidRangeBeacons?.Invoke (ranging, new CLRegionBeaconsRangedEventArgs (new [] { beacon }, holding)));
				}
			return null;
		}
	}

	public enum CLAuthorizationStatus
	{
		NotDetermined = 0, Restricted, Denied, AuthorizedAlways, AuthorizedWhenInUse, Authorized = AuthorizedAlways,
	}

	public enum CLRegionState : long
	{
		Unknown, Inside, Outside,
	}

	public class CLLocation : NSObject
	{
		public const double AccuracyBest = -1;
		public const double AccuracyBestForNavigation = -2;
		public const double AccuracyNearestTenMeters = 10;
		public const double AccuracyHundredMeters = 100;
		public const double AccuracyKilometer = 1000;
		public const double AccuracyThreeKilometers = 3000;

		public CLLocation (double latitude, double longitude) { Coordinate = new CLLocationCoordinate2D (latitude, longitude); }

		public virtual CLLocationCoordinate2D Coordinate { get; }
		public virtual double Altitude => 0;
		public virtual double HorizontalAccuracy => 0;
		public virtual double VerticalAccuracy => -1;
		public virtual double Speed => -1;
		public virtual double Course => -1;

		/// <summary>The great-circle distance in metres.</summary>
		public virtual double DistanceFrom (CLLocation location)
		{
			const double r = 6371000;
			double rad (double d) => d * Math.PI / 180;
			var dLat = rad (location.Coordinate.Latitude - Coordinate.Latitude);
			var dLon = rad (location.Coordinate.Longitude - Coordinate.Longitude);
			var a = Math.Sin (dLat / 2) * Math.Sin (dLat / 2) + Math.Cos (rad (Coordinate.Latitude)) * Math.Cos (rad (location.Coordinate.Latitude)) * Math.Sin (dLon / 2) * Math.Sin (dLon / 2);
			return 2 * r * Math.Asin (Math.Min (1, Math.Sqrt (a)));
		}
	}

	public class CLRegion : NSObject
	{
		protected CLRegion (string identifier) { Identifier = identifier; }
		public CLRegion (CLLocationCoordinate2D center, double radius, string identifier) : this (identifier)
		{
			regionCenter = center;
			regionRadius = radius;
		}

		public virtual string Identifier { get; }
		public virtual bool NotifyOnEntry { get; set; } = true;
		public virtual bool NotifyOnExit { get; set; } = true;

		internal CLLocationCoordinate2D regionCenter;
		internal double regionRadius = -1;

		/// <summary>Whether the coordinate lies within the region's circle (metres over the earth's surface).</summary>
		internal bool Contains (CLLocationCoordinate2D coordinate)
		{
			if (regionRadius < 0)
				return false;
			const double earthRadius = 6371000;
			double lat1 = regionCenter.Latitude * Math.PI / 180, lat2 = coordinate.Latitude * Math.PI / 180;
			double dLat = lat2 - lat1, dLon = (coordinate.Longitude - regionCenter.Longitude) * Math.PI / 180;
			var a = Math.Sin (dLat / 2) * Math.Sin (dLat / 2) + Math.Cos (lat1) * Math.Cos (lat2) * Math.Sin (dLon / 2) * Math.Sin (dLon / 2);
			return earthRadius * 2 * Math.Atan2 (Math.Sqrt (a), Math.Sqrt (1 - a)) <= regionRadius;
		}
	}

	public class CLCircularRegion : CLRegion
	{
		public CLCircularRegion (CLLocationCoordinate2D center, double radius, string identifier) : base (identifier)
		{
			Center = center;
			Radius = radius;
			regionCenter = center;
			regionRadius = radius;
		}

		public virtual CLLocationCoordinate2D Center { get; }
		public virtual double Radius { get; }
		public virtual bool ContainsCoordinate (CLLocationCoordinate2D coordinate) =>
			new CLLocation (Center.Latitude, Center.Longitude).DistanceFrom (new CLLocation (coordinate.Latitude, coordinate.Longitude)) <= Radius;
	}

	public class CLBeaconRegion : CLRegion
	{
		public CLBeaconRegion (NSUuid proximityUuid, string identifier) : base (identifier) { ProximityUuid = proximityUuid; }
		public CLBeaconRegion (NSUuid proximityUuid, ushort major, string identifier) : this (proximityUuid, identifier) { Major = major; }
		public CLBeaconRegion (NSUuid proximityUuid, ushort major, ushort minor, string identifier) : this (proximityUuid, major, identifier) { Minor = minor; }

		public virtual NSUuid ProximityUuid { get; }
		public virtual NSNumber Major { get; }
		public virtual NSNumber Minor { get; }
		public virtual bool NotifyEntryStateOnDisplay { get; set; }
	}

	public class CLLocationsUpdatedEventArgs : EventArgs
	{
		public CLLocationsUpdatedEventArgs (CLLocation [] locations) { Locations = locations; }
		public CLLocation [] Locations { get; set; }
	}

	public class CLAuthorizationChangedEventArgs : EventArgs
	{
		public CLAuthorizationChangedEventArgs (CLAuthorizationStatus status) { Status = status; }
		public CLAuthorizationStatus Status { get; set; }
	}

	public class CLRegionEventArgs : EventArgs
	{
		public CLRegionEventArgs (CLRegion region) { Region = region; }
		public CLRegion Region { get; set; }
	}

	public class CLRegionStateDeterminedEventArgs : EventArgs
	{
		public CLRegionStateDeterminedEventArgs (CLRegionState state, CLRegion region) { State = state; Region = region; }
		public CLRegionState State { get; set; }
		public CLRegion Region { get; set; }
	}

	public class CLRegionBeaconsRangedEventArgs : EventArgs
	{
		public CLRegionBeaconsRangedEventArgs (CLBeacon [] beacons, CLBeaconRegion region) { Beacons = beacons; Region = region; }
		public CLBeacon [] Beacons { get; set; }
		public CLBeaconRegion Region { get; set; }
	}

	public class CLRegionBeaconsFailedEventArgs : EventArgs
	{
		public CLRegionBeaconsFailedEventArgs (CLBeaconRegion region, NSError error) { Region = region; Error = error; }
		public CLBeaconRegion Region { get; set; }
		public NSError Error { get; set; }
	}

	public class CLRegionErrorEventArgs : EventArgs
	{
		public CLRegionErrorEventArgs (CLRegion region, NSError error) { Region = region; Error = error; }
		public CLRegion Region { get; set; }
		public NSError Error { get; set; }
	}
}
