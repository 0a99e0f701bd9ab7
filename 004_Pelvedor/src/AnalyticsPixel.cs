namespace Pelvedor
{
	/// <summary>
	/// Records the app's events (such as leaving it for a site) in its analytics.
	/// </summary>
	class AnalyticsPixel
	{
		internal static AnalyticsPixel Instance { get; } = new AnalyticsPixel();

		/// <summary>
		/// The label of an event; {0} is where it went.
		/// </summary>
		internal string StatLabelTemplate { get; set; } = "exit:{0}";

		internal void RecordAnalyticsEvent(StatCategory category, string label)
		{
			Analytics.TraceEvent(label, "AnalyticsPixel", category.ToString());
		}
	}
}
