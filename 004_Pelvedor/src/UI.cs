using System;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The device and screen the app shows on, and the screens at its root.
	/// </summary>
	internal class UI
	{
		internal static readonly UI Instance = new UI();

		internal bool IsIpad
		{
			get { return UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Pad; }
		}

		internal bool IsLandscape
		{
			get { var b = UIScreen.MainScreen.Bounds; return b.Width > b.Height; }
		}

		/// <summary>
		/// Whether screens use the whole width, without the side margins of a fixed layout.
		/// </summary>
		internal bool IsLiquid { get; set; } = true;

		internal nfloat ScreenWidth
		{
			get { return UIScreen.MainScreen.Bounds.Width; }
		}

		/// <summary>
		/// The view of the key window's root screen; null before the window is shown.
		/// </summary>
		internal UIView XRootView
		{
			get
			{
				var window = UIApplication.SharedApplication.KeyWindow;
				return window?.RootViewController?.View;
			}
		}

		/// <summary>
		/// The screen that has the focus on a tablet, where menu and content show side by side.
		/// </summary>
		internal UIViewController ActiveVC { get; set; }

		/// <summary>
		/// The screen of the left menu on a tablet.
		/// </summary>
		internal UIViewController LeftMenuVC { get; set; }

		/// <summary>
		/// A compose button for a navigation bar that calls the handler when tapped.
		/// </summary>
		internal UIBarButtonItem GetComposeButton(EventHandler handler)
		{
			return new UIBarButtonItem(UIBarButtonSystemItem.Compose, handler);
		}

		/// <summary>
		/// The controller of the item, bound to it; the title, when given, is its back title. Null
		/// when the item's widget has no controller.
		/// </summary>
		internal UIViewController InstantiateController(ApplicationItem item, string title = null)
		{
			var controller = item.LoadViewController();
			if (controller != null && title != null)
				controller.NavigationItem.BackBarButtonItem = new UIBarButtonItem(title, UIBarButtonItemStyle.Plain, null);
			return controller;
		}

		/// <summary>
		/// Raised when a widget has finished an action for another (e.g. a user was made); the
		/// item is what it made.
		/// </summary>
		internal event EventHandler<Pelvedor.Widgets.WidgetSelectedEventArgs> WidgetCompletedExternalAction;

		/// <summary>
		/// A compose button for a navigation bar that runs the action when tapped.
		/// </summary>
		internal UIBarButtonItem GetComposeButton(Action action)
		{
			return GetComposeButton((sender, e) => action());
		}

		/// <summary>
		/// The controller of the item for the screen that opens it; null without an item or when
		/// its widget has no controller.
		/// </summary>
		internal object InstantiateStandardController(UIViewController owner, ApplicationItem item)
		{
			return item == null ? null : InstantiateController(item);
		}

		/// <summary>
		/// Shows the controller over the screens of the navigation.
		/// </summary>
		internal void OverlayController(object controller, UINavigationController navigationController)
		{
			var viewController = controller as UIViewController;
			if (viewController != null)
				UIManager.PresentViewControllerDW(navigationController ?? AppDelegate.RootViewController, viewController, true);
		}

		/// <summary>
		/// Opens the items, in order, as the path of screens from the current one.
		/// </summary>
		internal void NavigateTo(System.Collections.Generic.IEnumerable<ApplicationItem> items)
		{
			Pelvedor.Widgets.WidgetNavigationHelper.NavigateTo(this, items, null);
		}

		/// <summary>
		/// The screen on top, where the user is working.
		/// </summary>
		internal UIViewController GetExecutingController()
		{
			var root = AppDelegate.RootViewController;
			var top = root;
			while (top != null && top.PresentedViewController != null)
				top = top.PresentedViewController;
			var navigation = top as UINavigationController;
			return navigation != null && navigation.TopViewController != null ? navigation.TopViewController : top;
		}
}
}
