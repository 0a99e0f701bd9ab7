using System;
using System.Linq;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A page of screens: it pushes screens in its navigation, shows the camera's layout and keeps a
	/// navigation per tab.
	/// </summary>
	internal class AMPageController : AMBaseController
	{
		public AMPageController()
		{
		}

		public AMPageController(IntPtr ptr) : base(ptr)
		{
		}

		/// <summary>
		/// A new screen of the type, set up by the action, is pushed.
		/// </summary>
		internal T PushController<T>(Action<T> setup) where T : UIViewController, new()
		{
			var controller = new T();
			if (setup != null)
				setup(controller);
			var navigation = NavigationController ?? AppDelegate.NavigationController;
			navigation?.PushViewController(controller, true);
			return controller;
		}

		/// <summary>
		/// The camera's layout is shown over the page; a device without a camera shows it without
		/// a picture.
		/// </summary>
		internal void PushCameraLayout(CameraLayout layout)
		{
			if (layout.OnInitialize != null)
				layout.OnInitialize(layout);
			PushController<CameraLayoutController>(c => c.Layout = layout);
		}

		/// <summary>
		/// The navigation of the tab (the page's own navigation for the first).
		/// </summary>
		internal T ActivePage<T>(int tabIndex = 0) where T : UINavigationController
		{
			var tabs = Tabs;
			if (tabs != null && tabs.ViewControllers != null && tabIndex < tabs.ViewControllers.Length)
				return tabs.ViewControllers[tabIndex] as T;
			return NavigationController as T;
		}

		/// <summary>
		/// The tab bar the page is in; null when it is in none.
		/// </summary>
		UITabBarController Tabs
		{
			get
			{
				for (UIViewController parent = this; parent != null; parent = parent.ParentViewController)
					if (parent is UITabBarController)
						return (UITabBarController)parent;
				return null;
			}
		}

		/// <summary>
		/// The tab that shows a screen of the type becomes the selected one.
		/// </summary>
		internal void SetActivePage<T>() where T : UIViewController
		{
			var tabs = Tabs;
			if (tabs == null || tabs.ViewControllers == null)
				return;
			var index = Array.FindIndex(tabs.ViewControllers, c => c is T || (c as UINavigationController)?.ViewControllers.OfType<T>().Any() == true);
			if (index >= 0)
				tabs.SelectedIndex = index;
		}
	}
}
