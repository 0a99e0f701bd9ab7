using UIKit;
using Foundation;
using CoreGraphics;
using System;

namespace Pelvedor
{
	/// <summary>
	/// DWSplitViewController is the iPad implementation of the discover weekly ui design. The Device should
	/// show the whole content in two collums (as opposed to master detail view) and the Widgets should be pushed on top
	/// of those two collumns. When a user is opening a gallery the gallery open in full screen modus.
	/// 
	/// Now using SplitViewController the objects are fixed sginle or stacked. To fix this a DWSplitViewController
	/// is made, which catches the custom transitions. 
	/// 
	/// To show the transition we use an internal structure called ActiveNavigationController. This property refers
	/// to the right top or buttom container.
	/// </summary>
	public partial class DWSplitViewController : UISplitViewController
	{
		UIViewController masterViewController;
		UINavigationController activeNavigationController;

		/// <summary>
		/// Only forwards the bar to the transitioning manager; no backing field is stored.
		/// </summary>
		internal UINavigationController ActiveNavigationController {
			set {
				TransitioningManager.SetPresentingNavItem(value.NavigationBar, true);
				TransitioningManager.SetPushedNavItem(value.NavigationBar);
			}
		}


		internal UIViewController MasterViewController {
			set { 
				TransitioningManager.SetPresentingNavItem(value);
			}
		}

		public DWSplitViewController (IntPtr prt) : base (prt)
		{
		}

		public DWSplitViewController ()
		{
		}

		public override void DidRotate (UIInterfaceOrientation fromInterfaceOrientation)
		{
			AutoAdjustTopViewController ();
		}

		public override void ViewDidAppear (bool animated)
		{
			AutoAdjustTopViewController ();
		}

		/// <summary>
		/// Assumes TopViewController is a UINavigationController; otherwise the cast gives null and
		/// the next access throws. Widget views on top are left unchanged.
		/// </summary>
		void AutoAdjustTopViewController ()
		{
			if ((TopViewController as UINavigationController).TopViewController is DWWidgetViewController) {
				return;
			} else {
				var viewController = TopViewController as UINavigationController;
				ActiveNavigationController = viewController;
				// The back button setup uses the first navigation item and the full screen width.
				TransitioningManager.ShowBackButton (true, viewController.NavigationBar.Items [0], viewController.TopViewController.ParentViewController.NavigationController, UIScreen.MainScreen.Bounds.Size.Width, false);
			}
		}

		void TapDetailNabbarHeader (object sender, EventArgs e)
		{
			(TopViewController as UINavigationController).View.ToImageView ();
		}
		 
		public void SetDetail (UIViewController detailViewController)
		{
			// The detail must be a UINavigationController, because it is cast to one before it is
			// shown.
			ShowDetailViewController (detailViewController as UINavigationController, this);
			AutoAdjustTopViewController ();
		}

		/// <summary>
		/// The controller of the detail column; the master's when there is no detail.
		/// </summary>
		UIViewController TopViewController {
			get {
				var controllers = ViewControllers;
				return controllers.Length > 1 ? controllers [1] : controllers.Length == 1 ? controllers [0] : null;
			}
		}
	}
}
