using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The main view of the app, under the status bar.
	/// </summary>
	internal class MainView : UIScrollView
	{
		/// <summary>
		/// Whether a layout must take the status bar's 20 points off the height it has: true while the
		/// status bar shows.
		/// </summary>
		internal static bool SubtractTopBarHeight ()
		{
			return !UIApplication.SharedApplication.StatusBarHidden;
		}
	}
}
