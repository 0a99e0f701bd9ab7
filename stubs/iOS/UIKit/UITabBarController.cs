// Stand-in of the iOS SDK: a tab bar controller holds its controllers as children and shows the
// selected one.
using System;
using System.Linq;

namespace UIKit
{
	public class UITabBarController : UIViewController
	{
		UIViewController [] viewControllers = new UIViewController [0];
		nint selectedIndex;

		public UITabBarController () { }

		public virtual UIViewController [] ViewControllers {
			get { return viewControllers; }
			set { SetViewControllers (value, false); }
		}

		public virtual void SetViewControllers (UIViewController [] controllers, bool animated)
		{
			foreach (var child in viewControllers)
				child.RemoveFromParentViewController ();
			viewControllers = controllers ?? new UIViewController [0];
			foreach (var child in viewControllers)
				AddChildViewController (child);
			selectedIndex = viewControllers.Length > 0 ? 0 : -1;
		}

		public virtual nint SelectedIndex {
			get { return selectedIndex; }
			set {
				if (value < 0 || value >= viewControllers.Length)
					throw new ArgumentOutOfRangeException (nameof (value));
				selectedIndex = value;
			}
		}

		public virtual UIViewController SelectedViewController {
			get { return selectedIndex >= 0 && selectedIndex < viewControllers.Length ? viewControllers [selectedIndex] : null; }
			set {
				var index = Array.IndexOf (viewControllers, value);
				if (index >= 0)
					selectedIndex = index;
			}
		}
	}
}
