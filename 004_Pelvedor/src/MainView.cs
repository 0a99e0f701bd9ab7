using UIKit;
using Pelvedor.Controls;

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

		/// <summary>
		/// The view of the app's root controller, which the pages are shown in.
		/// </summary>
		internal static UIView DefaultMainView
		{
			get { return UIApplication.SharedApplication.KeyWindow?.RootViewController?.View; }
		}

		/// <summary>
		/// The detail's view beside it on a split screen; null without one.
		/// </summary>
		internal static UIView SecondaryView
		{
			get
			{
				var split = UIApplication.SharedApplication.KeyWindow?.RootViewController as UISplitViewController;
				return split != null && split.ViewControllers.Length > 1 ? split.ViewControllers[1].View : null;
			}
		}

		/// <summary>
		/// The short side of the screen (its width held upright).
		/// </summary>
		internal static System.nfloat SCREEN_SHORT {
			get {
				var size = UIScreen.MainScreen.Bounds.Size;
				return size.Width < size.Height ? size.Width : size.Height;
			}
		}
	}
}
