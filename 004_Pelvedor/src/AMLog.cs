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

		internal static void Debug(string message)
		{
			Pelvedor.Debug.TraceFormat("{0}", message);
		}

		internal static void Debug(string source, string message)
		{
			Pelvedor.Debug.TraceFormat("{0}: {1}", source, message);
		}

		internal static void Error(string source, string message)
		{
			Pelvedor.Debug.Error("{0}: {1}", source, message);
		}

		/// <summary>
		/// Reports a screen as shown.
		/// </summary>
		internal static void FireAnalyticsScreen(string screen)
		{
			LastScreen = screen;
			Pelvedor.Debug.TraceFormat("Screen shown: {0}", screen);
		}
	}
}
