using System;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The app's root navigation as IRootController: it has no side drawer, so a drawer move only
	/// runs its completion; screens are pushed on the navigation in front.
	/// </summary>
	internal class RootController : IRootController
	{
		public void OpenDrawer(int duration, bool animated, Action completion, bool fromModule)
		{
			completion?.Invoke();
		}

		public void CloseDrawer(int duration, bool animated, Action completion)
		{
			completion?.Invoke();
		}

		public void OpenDrawer(double duration, bool animated, Action completion)
		{
			completion?.Invoke();
		}

		public void PushViewControllerOnCurrentTab(UIViewController controller)
		{
			var current = ActionController.CurrentController;
			var navigation = current as UINavigationController ?? (current != null ? current.NavigationController : null) ?? AppDelegate.NavigationController;
			if (navigation != null)
				navigation.PushViewController(controller, true);
		}
	}
}
