namespace Pelvedor
{
	/// <summary>
	/// Records a screen's entry and exit for an item in the app's analytics.
	/// </summary>
	static class AnalyticsHelper
	{
		internal static void RecordEntry(string kind, ApplicationItem item)
		{
			Analytics.TraceEvent("entry", kind, item?.Name);
		}

		internal static void RecordExit(string kind, ApplicationItem item)
		{
			Analytics.TraceEvent("exit", kind, item?.Name);
		}
	}
}
