using System;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Pelvedor {
	/// <summary>
	/// The queue and timer are never assigned here, so they stay null; the providers are made by
	/// the first Register.
	/// </summary>
	class ExternalAnalytics
	{	
		PulseTimer pulser;
		Queue<AnalyticsEvent> EventQueue;
		List<IAnalytics> Providers;
		Analytics owner;
		
		public ExternalAnalytics(Analytics owner)
		{	
			this.owner = owner;
		}
	
		/// <summary>
		/// The provider is told every screen the user enters and leaves from now on. Adding an
		/// event has no effect, so nothing is queued or sent.
		/// </summary>
		public void Register(IAnalytics provider)
		{
			if (Providers == null)
				Providers = new List<IAnalytics>();
			Providers.Add(provider);
		}

		public void Clear()
		{
			
		}
	
		internal void ProcessEvents()
		{			
		}

		void ProcessEventsInternal()
		{			
		}
		
		void AddInternal(int type, string msg = null, int duration = 0)
		{			
		}

		public void EnterWidget(string path)
		{
			if (Providers != null)
				Providers.ForEach(provider => provider.EnterWidget(path));
		}

		public void LeaveWidget()
		{
			if (Providers != null)
				Providers.ForEach(provider => provider.LeaveWidget());
		}

		/// <summary>
		/// Entering and leaving an item go to the widget path; other actions are added as events
		/// with the action as type.
		/// </summary>
		internal void Mark(Analytics.ActionGroups group, Analytics.Actions action, Guid? applicationItemId, string extra, string key, Guid? src)
		{
			switch (action)
			{
			case Analytics.Actions.AppItemEnter:
				EnterWidget(group + "/" + applicationItemId.GetValueOrDefault());
				break;
			case Analytics.Actions.AppItemLeave:
				LeaveWidget();
				break;
			default:
				AddInternal((int)action, extra ?? key);
				break;
			}
		}

		/// <summary>
		/// A finished log file is added as an event of type 0 carrying its path.
		/// </summary>
		internal void SendLog(string file)
		{
			AddInternal(0, file);
		}


		/// <summary>
		/// Event fields are write-only; type is an int code whose meaning is set by callers.
		/// </summary>
		internal class AnalyticsEvent{
			int type;
			string msg;
			int duration;
			public int Type{ set { type = value; }}
			public string Message{ set{ msg = value; }}
			public int Duration{ set{ duration = value; }}
		}


		bool shuttingdown;
		
	}
}
