namespace PelveDor.Controllers
{
	/// <summary>
	/// Values shared by the screens: the analytics tracker and the screen names it reports.
	/// </summary>
	internal static class GlobalValues
	{
		internal static readonly GoogleAnalyticsTracker GA = new GoogleAnalyticsTracker();

		internal const string ViewController = "ViewViewController";

		internal const string CFFinishController = "CFFinishController";
	}
}
