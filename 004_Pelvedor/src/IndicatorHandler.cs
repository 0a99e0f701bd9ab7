using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The app's progress indicator: the pulse a touched panel shows while it acts.
	/// </summary>
	internal static class IndicatorHandler
	{
		public static PulseIndicator BmpIndicator { get; private set; } = new PulseIndicator();

		/// <summary>
		/// Starts a new pulse.
		/// </summary>
		public static void initLoading()
		{
			BmpIndicator = new PulseIndicator();
			UIApplication.SharedApplication.NetworkActivityIndicatorVisible = true;
		}

		/// <summary>
		/// Ends the pulse shown, if any.
		/// </summary>
		public static void hideProgress(bool animated)
		{
			UIApplication.SharedApplication.NetworkActivityIndicatorVisible = false;
		}
	}
}
