namespace PelveDor.Controllers
{
	/// <summary>
	/// Reports the screens a user opens to the app's analytics.
	/// </summary>
	internal class GoogleAnalyticsTracker
	{
		/// <summary>
		/// The screen reported last; null before any.
		/// </summary>
		internal string CurrentScreen { get; private set; }

		/// <summary>
		/// Reports the screen as shown; dropped while analytics are off.
		/// </summary>
		internal void CheckGoogleAnalytics(string screen)
		{
			CurrentScreen = screen;
			Pelvedor.Analytics.TraceEvent("screen shown", screen, "ScreenView");
		}

		/// <summary>
		/// Reports a user's action on a content (its type and id) to the app's analytics.
		/// </summary>
		internal static void LogAction(string category, string action, string contentType, string contentId)
		{
			Pelvedor.Analytics.TraceEvent(action, category, contentType + ":" + contentId);
		}
	}
}
