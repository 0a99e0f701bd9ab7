using System;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Keeps which navigation bar presents the screens of the two columns and which bar a pushed
	/// screen's title goes to, and shows or hides the back button of a column's bar.
	/// </summary>
	internal static class TransitioningManager
	{
		internal static UINavigationBar PresentingNavigationBar { get; private set; }
		internal static UINavigationBar PushedNavigationBar { get; private set; }
		internal static UIViewController PresentingViewController { get; private set; }

		internal static void SetPresentingNavItem(UINavigationBar bar, bool active)
		{
			if (active)
				PresentingNavigationBar = bar;
			else if (PresentingNavigationBar == bar)
				PresentingNavigationBar = null;
		}

		internal static void SetPushedNavItem(UINavigationBar bar)
		{
			PushedNavigationBar = bar;
		}

		internal static void SetPresentingNavItem(UIViewController controller)
		{
			PresentingViewController = controller;
		}

		/// <summary>
		/// Shows the back button on the item when the navigation controller has a screen to go
		/// back to; hides it otherwise.
		/// </summary>
		internal static void ShowBackButton(bool show, UINavigationItem item, UINavigationController navigationController, nfloat width, bool animated)
		{
			if (item == null)
				return;
			var canGoBack = navigationController != null && navigationController.ViewControllers.Length > 1;
			item.SetHidesBackButton(!(show && canGoBack), animated);
		}
	}
}
