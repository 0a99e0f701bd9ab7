/*
 * Represents a CMSList of beacon items that BeaconProvider ranges. Its UUID, Enabled, Major and
 * Minor settings come from the ApplicationItem it holds, and its script engine runs beacon and
 * connect events. WireEvents creates the engine on its first call and parses the item's script;
 * later calls return at once. Advertising calls are forwarded to BeaconProvider.Current, which
 * must already be constructed.
 */
using System;
using System.Linq;
using Pelvedor.Scripting;

namespace Pelvedor
{
    /// <summary>
    /// Beacon service class
    /// </summary>
	internal class BeaconService : CMSList, IBeaconService, ISupportsApplicationItem
	{
		internal ApplicationItem context;

		public event EventHandler OnUpdated;

		public event EventHandler OnConnect;

		public ApplicationItem ApplicationItem
		{
			set { this.context = value; }
		}

		private string service;

		internal Pelvedor.Scripting.ScriptEngine Script;
		private int beaconsToTrigger;

		public int BeaconsToTrigger
		{
			set
			{
				this.beaconsToTrigger = value;
			}
		}

		public TimeSpan TimeBetweenTriggers
		{
			set;
			private get;
		}

		private bool isAdvertiser;
		/// <summary>
		/// Set by BeaconProvider on each ranging match; only the item equal to it can become a
		/// trigger.
		/// </summary>
		internal CMSListContent MainBeacon;

		public void StartAdvertising(string service, PropertyBag advertisementData)
		{
			BeaconProvider.Current.StartAdvertising(service, advertisementData);
		}

		public void StopAdvertising()
		{
			BeaconProvider.Current.StopAdvertising(service);
			this.isAdvertiser = false;
		}
        public bool IsAdvertising { get; private set; }
        internal bool IsAdvertiser
		{
			get { return this.isAdvertiser; }
		}

		private CmsItemProxy proxy;
		private string[] events;

		/// <summary>
		/// Only "onconnect" and "ondisconnect" pass the check, and the name gets a further "on"
		/// prefix, so "onconnect" runs "ononconnect".
		/// </summary>
		public void FireEvent(string id, string @event)
		{
			if (this.events == null)
				this.events = new[] { "onconnect", "ondisconnect" };

			if (Array.IndexOf(this.events, @event) >= 0 && this.Script != null)
				this.Script.ExecuteEvent(id, "on" + @event, null);
		}

		public void FireUpdated()
		{
			var ev = this.OnUpdated;
			if (ev != null)
				ev(this, null);
		}

		public BeaconService(ApplicationItem context)
		{
			this.context = context;
		}

		public void ProcessTriggers()
		{
		}

		private void ExecuteScript(CMSListContent beacon)
		{
			this.InitScript();

			this.Script.ExecuteEvent(beacon.Name, "onbeacondetected", null);
			SubmitAnalytics(beacon);
		}
		private void Trigger()
		{
			this.ExecuteScript(Content.OfType<CMSListContent>().FirstOrDefault());
		}

		private void InitScript()
		{
			// Building the engine reads the context's Store and Startup.Instance, so context must
			// be set first.
			if (this.Script == null)
				this.Script = new Pelvedor.Scripting.ScriptEngine(new DummyService(new ScriptBridge(this.context.Store, this.context.Startup.Instance), new[] { this }));
		}

		public void WireEvents()
		{
			if (this.Script != null)
				return;
			this.InitScript();
			this.Script.ParseScript(this.context.Script);
		}
		public void UnwireEvents()
		{
		}

		/// <summary>
		/// The list's id as text.
		/// </summary>
		internal new string Id
		{
			get { return base.Id.ToString(); }
		}

		/// <summary>
		/// The beacon UUID the list listens for (its item's ProximityUuid); null listens for any.
		/// </summary>
		internal string ProximityUuid
		{
			get { return ItemValue("ProximityUuid"); }
		}

		/// <summary>
		/// 1 when the list is on (its item's Enabled).
		/// </summary>
		internal int Enabled
		{
			get
			{
				int enabled;
				// Missing or non-numeric text gives 0: "1" gives 1 and "yes" gives 0.
				return int.TryParse(ItemValue("Enabled"), out enabled) ? enabled : 0;
			}
		}

		/// <summary>
		/// Whether the beacon has the list's UUID, major and minor number, where the list's item
		/// names them.
		/// </summary>
		internal bool CheckProximityUuid(Beacon beacon)
		{
			// An empty or missing list UUID accepts any beacon; otherwise the comparison ignores
			// case.
			return string.IsNullOrEmpty(ProximityUuid) || string.Equals(ProximityUuid, beacon.ProximityUuid, StringComparison.OrdinalIgnoreCase);
		}

		internal bool CheckMajor(Beacon beacon)
		{
			// The numbers are compared as text, so an item value "05" does not match a beacon
			// whose Major is 5.
			return string.IsNullOrEmpty(ItemValue("Major")) || ItemValue("Major") == beacon.Major.ToString();
		}

		internal bool CheckMinor(Beacon beacon)
		{
			return string.IsNullOrEmpty(ItemValue("Minor")) || ItemValue("Minor") == beacon.Minor.ToString();
		}

		string ItemValue(string name)
		{
			// With no context, every value is null, so all three checks pass.
			return this.context != null ? this.context[name] : null;
		}

		/// <summary>
		/// Marks the beacon's detection in the usage the app tracks.
		/// </summary>
		private void SubmitAnalytics(CMSListContent beacon)
		{
			Analytics.TraceEvent("Beacon detected", Name, beacon == null ? null : beacon.Name);
		}
	}
}
