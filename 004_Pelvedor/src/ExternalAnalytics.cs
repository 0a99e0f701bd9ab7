using System;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using Pelvedor.WebService;

namespace Pelvedor {
	/// <summary>
	/// The queue, providers and timer are never assigned here, so they stay null.
	/// </summary>
	class ExternalAnalytics
	{	
		PulseTimer pulser;
		Queue<AnalyticsEvent> EventQueue;
		List<IAnalytics> Providers;
		
		public ExternalAnalytics()
		{	
			
		}
	
		/// <summary>
		/// Registering a provider or adding an event has no effect, so nothing is queued or sent.
		/// </summary>
		public void Register(IAnalytics provider)
		{
	
		}

		public void Clear()
		{
			
		}
	
		void ProcessEvents()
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
			
		}

		public void LeaveWidget()
		{
		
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
