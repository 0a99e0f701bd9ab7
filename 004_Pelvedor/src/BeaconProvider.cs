/*
 * Drives beacon detection through CoreLocation. Prepare builds the location manager and three
 * beacon regions from the application's settings. Startup collects the BeaconService lists,
 * registers their beacons, and starts monitoring and ranging; Shutdown stops this and clears the
 * lists. Each ranging callback updates the shared beacons dictionary, picks each list's MainBeacon
 * and runs the list script's onbeacondetected event for items whose range changed. Region enter
 * and exit callbacks reach BeaconRegion.Trigger, and advertisers are kept per service type.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using CoreBluetooth;
using CoreLocation;
using Foundation;

namespace Pelvedor
{
	/// <summary>
	/// Beacon feature provider.
	/// </summary>
	[System.FeatureProvider(Block = "3C29432D-3AD0-431E-A177-AAC5CCE3A749")]
	[System.FeatureProvider(Block = "85EDF2F0-C061-4079-AE52-67C19DF2AF91")]
	internal partial class BeaconProvider : BaseFeatureProvider
	{
		/// <summary>
		/// Set by the constructor, so the most recently constructed provider is the one
		/// BeaconService and HandleDidRangeBeacons reach.
		/// </summary>
		public static BeaconProvider Current;
		/// <summary>
		/// Null until the first Startup, which fills it from CMSList.Lists; Shutdown empties it
		/// again.
		/// </summary>
		private List<BeaconService> lists;                                         // Registered lists
		/// <summary>
		/// Collected by AddScan and reset to null by Update(List&lt;BeaconScan&gt;).
		/// </summary>
		private List<BeaconScan> lastScan;		         // last scan
		/// <summary>
		/// Beacons are keyed by UUID, major and minor joined with a separator.
		/// </summary>
		private ConcurrentDictionary<string, Beacon> beacons = new ConcurrentDictionary<string, Beacon>();
		private int lastGeneration = 0;
		/// <summary>
		/// Filled by the static constructor in range-code order: Immediate, Near, Far, Unknown.
		/// </summary>
		public static readonly string[] ProximityNames;
		private CLLocationManager locationMgr;
		private CLBeaconRegion myRegion;
		private CLBeaconRegion amRegion;
		private CLBeaconRegion dhRegion;
		private bool didShowAuthorizationMessage;
		private bool didShowBluetoothMessage;
		private CLAuthorizationStatus status;

		/// <summary>
		/// Must run before Startup, which uses the location manager, the three regions and the
		/// dictionaries created here.
		/// </summary>
		public override void Prepare()
		{
			base.Prepare();

			this.locationMgr = new CLLocationManager();
			// Each read of Descriptor builds a fresh copy of the application settings, so the
			// three UUIDs reflect the settings at the time Prepare runs.
			this.myRegion = new CLBeaconRegion(new NSUuid(this.Descriptor.GetValue("MyUUID")), "myRegion");
			this.amRegion = new CLBeaconRegion(new NSUuid(this.Descriptor.GetValue("AMUUID")), "amRegion");
			this.dhRegion = new CLBeaconRegion(new NSUuid(this.Descriptor.GetValue("DHUUID")), "dhRegion");

			// Both dictionaries must exist before Startup calls AddRegion and before
			// StartAdvertising looks up an advertiser.
			this._regions = new Dictionary<CLRegion, BeaconRegion>();
			this.Advertisers = new Dictionary<string, Advertiser>();
			// The authorization and region handlers are attached once here, not in Startup, and
			// Shutdown leaves them attached.
			this.locationMgr.AuthorizationChanged += this.HandleAuthorizationChanged;
			// The notify flags are set before Startup calls StartMonitoring on these regions.
			this.myRegion.NotifyEntryStateOnDisplay = true;
			this.myRegion.NotifyOnEntry = true;
			this.myRegion.NotifyOnExit = true;
			this.amRegion.NotifyEntryStateOnDisplay = true;
			this.amRegion.NotifyOnEntry = true;
			this.amRegion.NotifyOnExit = true;
			this.dhRegion.NotifyEntryStateOnDisplay = true;
			this.dhRegion.NotifyOnEntry = true;
			this.dhRegion.NotifyOnExit = true;
			this.locationMgr.RegionEntered += this.HandleRegionEntered;
			this.locationMgr.RegionLeft += this.HandleRegionLeft;
		}

		public override void Startup()
		{
			base.Startup();

			// Creates the list on the first Startup; later runs reuse the list that Shutdown
			// emptied.
			if (lists == null)
				lists = new List<BeaconService>();

			this.locationMgr.StartMonitoring(this.myRegion);
			this.locationMgr.StartMonitoring(this.amRegion);
			this.locationMgr.StartMonitoring(this.dhRegion);

			lists.AddRange(CMSList.Lists.OfType<BeaconService>());

			// Wiring first gives each list the script engine that HandleDidRangeBeacons later uses
			// to run events.
			lists.ForEach(service => service.WireEvents());
			// This query is lazy: beacons are added to the dictionary and their Range and TxPower
			// set only when ToList below enumerates it.
			var regions = lists.SelectMany(service => service.Content.OfType<CMSListContent>().Select(beacon =>
			{
				Beacon b;
				// The key joins the three parts with '|', e.g. ("ABC", 1, 2) gives "ABC|1|2", so
				// items sharing a UUID, major and minor share one Beacon.
				if (!this.beacons.TryGetValue(BeaconKey(beacon.ProximityUuid, beacon.Major, beacon.Minor), out b))
				{
					b = new Beacon(beacon.ProximityUuid, beacon.Major, beacon.Minor);
					this.beacons.TryAdd(BeaconKey(b.ProximityUuid, b.Major, b.Minor), b);
				}

				// OnDisplay is stored as the transmit power. An item with both OnEntry and OnExit
				// ends with Range -1 because the exit check runs last.
				b.TxPower = beacon.OnDisplay;
				if (beacon.OnEntry)
					b.Range = 4;
				if (beacon.OnExit)
					b.Range = -1;

				// The region name is the list id followed by the item's Uuid; the region enter and
				// exit handlers rebuild the same string to find it.
				var id = service.Id + beacon.Uuid;

				return new BeaconRegion 
				{ 
					Name = id, 
					Uuid = beacon.ProximityUuid 
				};
			}));

			// ToList forces the lazy query before any region is added.
			regions.ToList().ForEach(this.AddRegion);

			this.locationMgr.RequestState(this.myRegion);
			this.locationMgr.RequestState(this.amRegion);
			this.locationMgr.RequestState(this.dhRegion);

			if (CLLocationManager.IsRangingAvailable)
			{
				this.locationMgr.DidRangeBeacons += HandleDidRangeBeacons;
				this.locationMgr.RangingBeaconsDidFailForRegion += this.HandleRangingBeaconsDidFailForRegion;

				// Only myRegion depends on a list with Enabled equal to 1; amRegion and dhRegion
				// start ranging whenever ranging is available.
				if (lists.Any(list => list.Enabled == 1))
					this.locationMgr.StartRangingBeacons(this.myRegion);
				this.locationMgr.StartRangingBeacons(this.amRegion);
				this.locationMgr.StartRangingBeacons(this.dhRegion);
			}
		}

		/// <summary>
		/// Ranging and event handlers started in Startup are stopped and detached here.
		/// </summary>
		public override void Shutdown()
		{
			this.locationMgr.StopMonitoring(this.myRegion);
			this.locationMgr.StopMonitoring(this.amRegion);
			this.locationMgr.StopMonitoring(this.dhRegion);

			this.locationMgr.DidRangeBeacons -= HandleDidRangeBeacons;
			this.locationMgr.RangingBeaconsDidFailForRegion -= this.HandleRangingBeaconsDidFailForRegion;
			if (CLLocationManager.IsRangingAvailable)
			{
				this.locationMgr.StopRangingBeacons(this.myRegion);
				this.locationMgr.StopRangingBeacons(this.amRegion);
				this.locationMgr.StopRangingBeacons(this.dhRegion);
			}

			this.lists.ForEach(service => service.UnwireEvents());
			this.lists.Clear();

			base.Shutdown();
		}

		/// <summary>
		/// Creates the scan list on first use; the collected scans are dropped when
		/// Update(List&lt;BeaconScan&gt;) sets it back to null.
		/// </summary>
		public void AddScan(BeaconScan scan)
		{
			(this.lastScan ?? (this.lastScan = new List<BeaconScan>())).Add(scan);
		}

		/// <summary>
		/// Unknown beacons are added even when their Rssi is 0, but only scans with a nonzero Rssi
		/// update LastSeen, Rssi and TxPower.
		/// </summary>
		public void Update(IEnumerable<BeaconScan> scanned)
		{
			this.lastGeneration++;

			foreach (var scan in scanned)
			{
				Beacon beacon;
				if (!this.beacons.TryGetValue(BeaconKey(scan.ProximityUuid, scan.Major, scan.Minor), out beacon))
					this.beacons.TryAdd(BeaconKey(scan.ProximityUuid, scan.Major, scan.Minor), beacon = new Beacon(scan.ProximityUuid, scan.Major, scan.Minor));

				if (scan.Rssi == 0) continue;

				beacon.LastSeen = DateTime.Now;
				beacon.Rssi = scan.Rssi;
				// Clamps the transmit power to the range -128 to 0: 5 becomes 0, -200 becomes
				// -128, and -59 stays -59.
				beacon.TxPower = Math.Max(Math.Min(scan.TXPower, 0), -128);
			}
		}

		public void Update(BeaconScan scanned)
		{
			this.Update(new[] { scanned });
		}

		public void Update(List<BeaconScan> scanned)
		{
			// After applying the scans, lastScan is cleared, so the next AddScan starts a new
			// batch.
			this.Update(scanned.AsEnumerable());
			this.lastScan = null;
		}

		private static string BeaconKey(object proximityUuid, object major, object minor)
		{
			// String concatenation turns a null part into empty text, so (null, 1, 2) gives
			// "|1|2".
			return proximityUuid + "|" + major + "|" + minor;
		}
        /// <summary>
        /// Maps each CLBeaconRegion built by AddRegion to its BeaconRegion; the region enter and
        /// exit handlers search only the values.
        /// </summary>
        private Dictionary<CLRegion, BeaconRegion> _regions;

		private Dictionary<string, Advertiser> Advertisers;

		private void StartupBrowser()
		{
			if (this.Advertisers == null)
				this.Advertisers = new Dictionary<string, Advertiser>();

		}

		/// <summary>
		/// After this, StartAdvertising and StopAdvertising need Advertisers recreated by
		/// StartupBrowser or Prepare before they can look it up.
		/// </summary>
		private void ShutdownBrowser()
		{
			this.Advertisers = null;
		}

		/// <summary>
		/// Any advertiser already registered for the same service type is stopped, disposed and
		/// replaced by the new one.
		/// </summary>
		private void StartupAdvertiser(string serviceType, PropertyBag browserInfo)
		{
			if (serviceType == null) throw new ArgumentNullException("serviceType");
			if (browserInfo == null) throw new ArgumentNullException("advertisementData");

			Advertiser other;
			if (this.Advertisers.TryGetValue(serviceType, out other))
			{
				other.Stop();
				other.Dispose();
				this.Advertisers.Remove(serviceType);
			}

			// No list with this Id gives a null UUID.
			var match = lists.FirstOrDefault(bl => bl.Id == serviceType);
			string uuidString = match != null ? match.ProximityUuid : null;
			// The UUID text comes from the list whose Id equals the service type.
			this.Advertisers[serviceType] = new Advertiser(uuidString, serviceType, browserInfo, this);
		
		}

		/// <summary>
		/// Given a service type, only that advertiser is stopped and removed. With null, every
		/// advertiser is stopped and disposed and the dictionary is emptied.
		/// </summary>
		private void ShutdownAdvertiser(string serviceType = null)
		{
			if (serviceType != null)
			{
				Advertiser other;
				if (this.Advertisers.TryGetValue(serviceType, out other))
				{
					other.Stop();
					other.Dispose();
				}
				this.Advertisers.Remove(serviceType);
			}
			else
			{
				foreach (var adv in this.Advertisers.Values)
				{
					adv.Stop();
					adv.Dispose();
				}

				this.Advertisers.Clear();
			}
		}

		/// <summary>
		/// Owns the CBPeripheralManager created by Start, which Dispose releases.
		/// </summary>
		internal class Advertiser : IDisposable
		{
			private string service;
			private BeaconProvider provider;
			private CBPeripheralManager mgr;
			private CBCentralManager listnr;
			private bool isAdvertising;
			private int major;
			private int minor;

			public bool IsAdvertising
			{
				get { return this.isAdvertising; }
				private set { this.isAdvertising = value; }
			}

			public Guid ProximityUuid { get; private set; }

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

			public Advertiser(string name, string service, PropertyBag info, BeaconProvider provider)
			{
				this.service = service;
				this.provider = provider;
				// Create peripheral beacon data and start advertising
				this.Start(info);
			}

			/// <summary>
			/// Disposes any earlier manager before creating a new one, so a repeated Start keeps
			/// one manager. IsAdvertising becomes true only when AdvertisingStarted reports no
			/// error.
			/// </summary>
			public void Start(PropertyBag info)
			{
				if (mgr != null)
					mgr.Dispose();

				mgr = new CBPeripheralManager();

				mgr.AdvertisingStarted += (sender, e) =>
				{
					if (e.Error != null)
						Log.Error("Starting to advertise failed: {0}", e.Error.LocalizedDescription);
					else
					{
						this.IsAdvertising = true;
						Log.Debug("Started advertising");
					}
				};

			}

			public void Stop()
			{
			}

			public void Dispose()
			{
				// The manager is set to null after disposal, so a second Dispose skips it.
				if (this.mgr != null)
				{
					this.mgr.Dispose();
					this.mgr = null;
				}

				this.Stop();

				GC.SuppressFinalize(this);
			}

			// the delegate that implements the iBeacon related protocol
			// Notified when low energy peripherals are discovered
			internal class MyCBCentralManagerDelegate : CBCentralManagerDelegate
			{
				BeaconProvider provider;
				bool wasPoweredOn;

				// Note: UpdatedState gets called multiple times, we
				// only react when the BT Manager state goes from Off to On.

				public override void UpdatedState(CBCentralManager central)
				{
					if (!wasPoweredOn && central.State == CBCentralManagerState.PoweredOn)
					{
						wasPoweredOn = true;
					}

				}

				public MyCBCentralManagerDelegate(BeaconProvider provider)
				{
					this.provider = provider;
				}

				// Received if a low energy peripheral is detected.
				public override void DiscoveredPeripheral(CBCentralManager central, CBPeripheral peripheral, NSDictionary info, NSNumber RSSI)
				{
					Log.Debug("Discovered peripheral: {0}  RSSI: {1}", peripheral.Name, RSSI.ToString());
				}

			} // class MyCBCentralManagerDelegate : CBCentralManagerDelegate

		}
		/// <summary>
		/// Ready is invoked after every AdvertisingStarted callback, whether advertising started or
		/// failed.
		/// </summary>
		private class BTPeripheralDelegate : CBPeripheralManagerDelegate
		{
			public Action Ready;

			public override void AdvertisingStarted(CBPeripheralManager peripheral, NSError error)
			{
				if (error == null)
					Console.WriteLine("Started advertising with no errors");
				else
					Console.WriteLine("Advertising failed: {0}", error.Description);

				if (Ready != null)
					Ready();
			}

			public override void StateUpdated(CBPeripheralManager peripheral)
			{
				System.Console.WriteLine("State updated to {0}", peripheral.State.ToString());
			}
		}
		/// <summary>
		/// The key is a new CLBeaconRegion built from the region's Uuid and Name.
		/// </summary>
		private void AddRegion(BeaconRegion region)
		{
			var clr = new CLBeaconRegion(new NSUuid(region.Uuid), region.Name);

			this._regions[clr] = region;
		}

		/// <summary>
		/// For each list, every CMSListContent item is matched against the ranged beacons by UUID
		/// (ignoring case), major and minor. A match updates the shared Beacon's Rssi, Range and
		/// timestamps and picks the list's MainBeacon. The item is queued as a trigger when it is
		/// that MainBeacon and its range moved to a new code 0, 1 or 2. After all items are
		/// checked, the list script runs onbeacondetected once for each queued item.
		/// </summary>
		private void HandleDidRangeBeacons(object sender, CLRegionBeaconsRangedEventArgs e)
		{
			this.lists.ForEach(service =>
			{
				// UnwireEvents and WireEvents at the end bracket the processing of each list.
				service.UnwireEvents();

				var triggers = new List<CMSListContent>();
				foreach (var content in service.Content.OfType<CMSListContent>())
				{
					// GetOrAdd keeps an existing Beacon, so its Range from the previous callback
					// survives as oldrange. The new Beacon argument is built on every call but is
					// stored only when the key is absent.
					var beacon = BeaconProvider.Current.beacons.GetOrAdd(BeaconKey(content.ProximityUuid, content.Major, content.Minor), new Beacon(content.ProximityUuid, content.Major, content.Minor));
					foreach (var beaconDevice in e.Beacons)
					{
						if (string.Equals(beacon.ProximityUuid, beaconDevice.ProximityUuid.AsString(), StringComparison.OrdinalIgnoreCase))
						{
							if (beacon.Major == (int)beaconDevice.Major && beacon.Minor == (int)beaconDevice.Minor)
							{
								beacon.Rssi = (int)beaconDevice.Rssi;
								Log.Debug("{0} {1} {2} {3}", beaconDevice.Major, beaconDevice.Minor, beaconDevice.Accuracy, beaconDevice.Rssi);
								var oldrange = beacon.Range;
								// Immediate maps to 0, Near to 1 and Far to 2; anything else maps
								// to -1, following the order of ProximityNames.
								switch (beaconDevice.Proximity)
								{
									case CLProximity.Immediate:
										beacon.Range = 0;
										break;
									case CLProximity.Near:
										beacon.Range = 1;
										break;
									case CLProximity.Far:
										beacon.Range = 2;
										break;
									default:
										beacon.Range = -1;
										break;
								}

								// RangeUpdated moves only when the range code changes, while
								// LastSeen moves on every match.
								if (oldrange != beacon.Range)
									beacon.RangeUpdated = DateTime.Now;

								beacon.LastSeen = DateTime.Now;

								// When RangePrevious is 4 or the range changed, MainBeacon is
								// picked by ordering. Otherwise it is the first item whose Range
								// property, as text, equals the new code; e.g. code 1 selects an
								// item whose Range reads "1".
								if (beacon.RangePrevious == 4 || oldrange != beacon.Range)
								{
									if (beacon.Range >= 0)
									{
										service.MainBeacon = service.Content
											.OfType<CMSListContent>()
											.Where(item => item.GetType().GetProperty("Range").GetValue(item, null).ToString() == beacon.Range.ToString())
											.OrderBy(item => item.GetType().GetProperty("Range").GetValue(item, null))
											.FirstOrDefault();
									}
									else
									{
										// With range -1, every item qualifies; ordering by OnExit
										// puts false before true, so an item without OnExit is
										// preferred.
										service.MainBeacon = service.Content.OfType<CMSListContent>().OrderBy(item => item.OnExit).FirstOrDefault();
									}
								}
								else
								{
									service.MainBeacon = service.Content
										.OfType<CMSListContent>()
										.Where(item => item.GetType().GetProperty("Range").GetValue(item, null).ToString() == beacon.Range.ToString())
										.FirstOrDefault();
								}

								if (service.MainBeacon != null)
								{
									// These checks compare the beacon against the UUID, major and
									// minor set on the list's own item, where those are given.
									if (service.CheckProximityUuid(beacon)
									 && service.CheckMajor(beacon)
									 && service.CheckMinor(beacon))
									{
										if (service.MainBeacon.Equals(content))
										{
											// A move from -1 to any known range triggers.
											// Otherwise the switch triggers only when the new code
											// 0, 1 or 2 differs from the old one. For example, 2
											// to 1 triggers, 1 to 1 does not, and a move to -1
											// never triggers.
											if (oldrange == -1 && (beacon.Range != -1))
											{
												// The Contains check keeps each item at most once
												// per list per callback.
												if (!triggers.Contains(content))
													triggers.Add(content);
											}
											else
											{
												switch (beacon.Range)
												{
													case 0:
														if (oldrange != 0)
														{
															if (!triggers.Contains(content))
																triggers.Add(content);
														}
														break;
													case 1:
														if (oldrange != 1)
														{
															if (!triggers.Contains(content))
																triggers.Add(content);
														}
														break;
													case 2:
														if (oldrange != 2)
														{
															if (!triggers.Contains(content))
																triggers.Add(content);
														}
														break;
												}
											}
										}
									}
								}
							}
						}
					}
				}
				// Without a script engine, the queued triggers are dropped.
				if (service.Script != null)
				{
					foreach (var beacon in triggers)
					{
						service.Script.ExecuteEvent(beacon.Name, "onbeacondetected", null);
					}
				}
				service.WireEvents();
			});
		}

		private void HandleAuthorizationChanged(object sender, CLAuthorizationChangedEventArgs e)
		{
			this.status = e.Status;
			if (e.Status == CLAuthorizationStatus.Restricted || e.Status == CLAuthorizationStatus.Denied && !this.didShowAuthorizationMessage)
			{
				this.didShowAuthorizationMessage = true;
			}
		}

		private void HandleRangingBeaconsDidFailForRegion(object sender, CLRegionBeaconsFailedEventArgs e)
		{
			Log.Error("Ranging failed for {0}: {1}", e.Region, e.Error);
		}

		/// <summary>
		/// Starts only when no advertiser exists for the service type; a repeated call logs a
		/// warning and keeps the running advertiser.
		/// </summary>
		public void StartAdvertising(string serviceType, PropertyBag browserInfo)
		{
			if (!this.Advertisers.ContainsKey(serviceType))
				this.StartupAdvertiser(serviceType, browserInfo);
			else
				Log.Warning("StartAdvertising for {0} requested but we are already advertising!", serviceType);
		}

		public void StopAdvertising(string serviceType)
		{
			if (this.Advertisers.ContainsKey(serviceType))
				this.ShutdownAdvertiser(serviceType);
		}

		static BeaconProvider()
		{
			ProximityNames = new[] { "Immediate", "Near", "Far", "Unknown" };
		}
		public BeaconProvider()
		{
			// Publishes this instance for BeaconService and the ranging handler.
			Current = this;
		}

		// iOS7 beacon monitoring
		// Location Manager Delegate Methods (iOS 7 and earlier)

		private void HandleRegionEntered(object sender, CLRegionEventArgs e)
		{
			// The region's UUID is matched to lists by ordinal ==, so the stored text must have
			// the same letter case as AsString. For each matching list, the first stored
			// BeaconRegion named after the list id plus one of its items' Uuid, and with the same
			// Uuid, is marked entered.
			Log.Debug("DiBA: {0}", e.Region.Identifier);
			if (e.Region is CLBeaconRegion)
			{
				var uuid = ((CLBeaconRegion)e.Region).ProximityUuid.AsString();
				foreach (var item in this.lists.OfType<BeaconService>().Where(bl => bl.ProximityUuid == uuid))
				{
					var region = this._regions.Values.FirstOrDefault(x => item.Content.OfType<CMSListContent>().Any(c => x.Name == item.Id + c.Uuid) && x.Uuid == uuid);
					if (region != null)
						region.Trigger(true);
				}
			}
		}
		private void HandleRegionLeft(object sender, CLRegionEventArgs e)
		{
			// Same lookup as HandleRegionEntered, but it passes false, marking the region as left.
			Log.Debug("DiBA: {0}", e.Region.Identifier);
			if (e.Region is CLBeaconRegion)
			{
				var uuid = ((CLBeaconRegion)e.Region).ProximityUuid.AsString();
				foreach (var item in this.lists.OfType<BeaconService>().Where(bl => bl.ProximityUuid == uuid))
				{
					var region = this._regions.Values.FirstOrDefault(x => item.Content.OfType<CMSListContent>().Any(c => x.Name == item.Id + c.Uuid) && x.Uuid == uuid);
					if (region != null)
						region.Trigger(false);
				}
			}
		}

		/// <summary>
		/// The settings of the feature: the running application's settings (MyUUID, AMUUID and
		/// DHUUID, the UUIDs of the three regions).
		/// </summary>
		internal PropertyBag Descriptor
		{
			get
			{
				// Returns an empty bag when there is no ApplicationContext or application;
				// otherwise it holds a copy of every application setting.
				var settings = new PropertyBag();
				var context = IoC.ServiceLocator.Get<ApplicationContext>();
				var app = context == null ? null : context.Application;
				if (app != null)
					foreach (var setting in app.Settings)
						settings[setting.Key] = setting.Value;
				return settings;
			}
		}
	}
}
