using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Reports what a user does on a page to the app's analytics.
	/// </summary>
	internal static class AnalyticsTracker
	{
		internal static void TrackForApplicationItem(ApplicationItem item)
		{
			if (item != null)
				Analytics.TraceEvent(item.Caption, "page", item.Id.ToString());
		}

		internal static void TrackEntityEvent(string eventName, string eventLabel = null)
		{
			Analytics.TraceEvent(eventLabel, "entity", eventName);
		}

		internal static void TrackEntityElementAction(string element, System.Guid entityId, UIGestureRecognizerState state)
		{
			Analytics.TraceEvent(state.ToString(), element, entityId.ToString());
		}
	}
}
