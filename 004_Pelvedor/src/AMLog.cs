namespace Pelvedor
{
	/// <summary>
	/// The log of the app's screens.
	/// </summary>
	internal static class AMLog
	{
		/// <summary>
		/// The last screen reported as shown.
		/// </summary>
		internal static string LastScreen { get; private set; }

		internal static void Error(string source, string message)
		{
			Debug.Error("{0}: {1}", source, message);
		}

		/// <summary>
		/// Reports a screen as shown.
		/// </summary>
		internal static void FireAnalyticsScreen(string screen)
		{
			LastScreen = screen;
			Debug.TraceFormat("Screen shown: {0}", screen);
		}
	}
}
