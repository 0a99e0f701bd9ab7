using System;

namespace Pelvedor
{
	partial class TwitterDataUseUsersAsFilterManager
	{
		/// <summary>
		/// Time of day (in seconds) of the last merge.
		/// </summary>
		double lastRefresh;

		void DoNotifyUpdates ()
		{
			lastRefresh = DateTime.Now.TimeOfDay.TotalSeconds;
			OnUpdateCompleted?.Invoke (this);
		}

		void DoNotifyUpdateFailed (object exceptionObject, IDataRequest request)
		{
			OnUpdateFailed?.Invoke (this, exceptionObject, request);
		}
	}
}
