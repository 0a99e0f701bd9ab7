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
		internal CMSListContent MainBeacon;

		public void StartAdvertising(string service, PropertyBag advertisementData)
		{
			BeaconProvider.Current.StartAdvertising(service, advertisementData);
		}

		public void StopAdvertising()
		{
			// Uses the private service field, which is separate from the service argument passed
			// to StartAdvertising.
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
		/// Only onconnect and ondisconnect pass, and the script gets "on" plus the event, so
		/// onconnect runs as ononconnect.
		/// </summary>
		public void FireEvent(string id, string @event)
		{
			if (this.events == null)
				this.events = new[] { "onconnect", "ondisconnect" };

			if (Array.IndexOf(this.events, @event) >= 0 && this.Script != null)
				this.Script.Execute("on" + @event, id);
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

			this.Script.Execute("onbeacondetected", beacon);
			SubmitAnalytics(beacon);
		}
		private void Trigger()
		{
			this.ExecuteScript(Content.OfType<CMSListContent>().FirstOrDefault());
		}

		/// <summary>
		/// The engine is created once, lazily, and needs context with Store and Startup set.
		/// </summary>
		private void InitScript()
		{
			if (this.Script == null)
				this.Script = new Pelvedor.Scripting.ScriptEngine(new DummyService(new ScriptBridge(this.context.Store, this.context.Startup.Instance), new[] { this }));
		}

		public void WireEvents()
		{
		}
		public void UnwireEvents()
		{
		}
	}
}
