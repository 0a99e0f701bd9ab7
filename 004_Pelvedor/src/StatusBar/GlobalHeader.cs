using UIKit;

namespace Pelvedor.StatusBar
{
	/// <summary>
	/// The header above every screen: the navigation bar under the status bar.
	/// </summary>
	static class GlobalHeader
	{
		/// <summary>
		/// True when the status bar's style is to follow the header again.
		/// </summary>
		internal static bool AdjustStatusBarStyle { get; set; }

		/// <summary>
		/// Hides the header while the screen shows when suppress is true, shows it otherwise.
		/// </summary>
		internal static void SuppressGlobalHeader(this UIViewController controller, bool suppress)
		{
			if (controller.NavigationController != null)
				controller.NavigationController.SetNavigationBarHidden(suppress, false);
		}
	}
}
