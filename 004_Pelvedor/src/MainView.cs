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
		/// The screen the view's layout is bound for; set once the layout is bound.
		/// </summary>
		internal UIViewController AttachedViewController { get; set; }

		/// <summary>
		/// The layouts built in the view, in order; each holds the layouts built in it.
		/// </summary>
		internal System.Collections.Generic.List<LayoutTemplate> AMChildren { get; } = new System.Collections.Generic.List<LayoutTemplate>();

		/// <summary>
		/// Raised when the view's layouts change (AMChildrenLength).
		/// </summary>
		internal event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		internal void RaisePropertyChanged(string name)
		{
			PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
		}

		/// <summary>
		/// The view with the id (its AccessibilityIdentifier) anywhere in the view; null for none.
		/// </summary>
		internal UIView FindViewById(string id)
		{
			return Find(this, id);
		}

		static UIView Find(UIView view, string id)
		{
			if (view.AccessibilityIdentifier == id)
				return view;
			foreach (var subview in view.Subviews) {
				var found = Find(subview, id);
				if (found != null)
					return found;
			}
			return null;
		}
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
