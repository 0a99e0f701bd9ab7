using System;

namespace Pelvedor
{
	partial class TwitterDataUserManager
	{
		/// <summary>
		/// Seconds a timeline waits after a load before it may be refreshed again.
		/// </summary>
		const int __UPDATE_DELAY_IN_SECONDS = 10;

		/// <summary>
		/// Time of day (in seconds) of the last load.
		/// </summary>
		double lastRefresh;

		/// <summary>
		/// When the timeline was last loaded.
		/// </summary>
		public DateTime? LastUpdate { get; private set; }

		/// <summary>
		/// Whole days since the last load (0 when it never loaded).
		/// </summary>
		public int DaysSinceLastUpdate {
			get { return LastUpdate.HasValue ? (int)(DateTime.Now - LastUpdate.Value).TotalDays : 0; }
		}

		/// <summary>
		/// The tweets of the timeline (a copy).
		/// </summary>
		public System.Collections.Generic.List<Tweet> Items {
			get { return TimeLine; }
		}

		public System.Collections.IEnumerable Data {
			get { return TimeLine; }
		}

		/// <summary>
		/// The update has ended: the timeline may load again and the listeners are told.
		/// </summary>
		void DoNotifyUpdates (bool cached)
		{
			if (!cached) {
				lastRefresh = DateTime.Now.TimeOfDay.TotalSeconds;
				LastUpdate = DateTime.Now;
			}
			isupdating = false;
			OnUpdateCompleted?.Invoke (this);
		}

		void DoNotifyUpdateFailed (object exceptionObject, IDataRequest request)
		{
			isupdating = false;
			OnUpdateFailed?.Invoke (this, exceptionObject, request);
		}

		/// <summary>
		/// Loads the timeline anew in place of what it holds.
		/// </summary>
		public void RefreshData ()
		{
			lock (timelinelock) {
				timeline.Clear ();
			}
			Update (true);
		}
	}
}
