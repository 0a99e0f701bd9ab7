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
}
}
