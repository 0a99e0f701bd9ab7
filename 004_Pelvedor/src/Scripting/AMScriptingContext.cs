using UIKit;

namespace Pelvedor.Scripting
{
	/// <summary>
	/// Hands events to the application's logic on behalf of the screens.
	/// </summary>
	internal class AMScriptingContext
	{
		/// <summary>
		/// Runs, on the main thread, the logic's event of that name of the page on top (the page
		/// whose screen the user sees); nothing happens when the logic has no such event.
		/// </summary>
		internal void SendEvent(string eventName)
		{
			UIApplication.SharedApplication.BeginInvokeOnMainThread(() =>
			{
				var context = ApplicationContext.Instance;
				var pageName = TopPageName();
				if (context == null || context.Logic == null || pageName == null)
					return;
				context.Script.ExecuteEvent(pageName, eventName, null);
			});
		}

		/// <summary>
		/// The name of the page or item of the screen on top of the navigation.
		/// </summary>
		static string TopPageName()
		{
			UIViewController top = ApplicationContext.Navigation;
			while (top != null)
			{
				if (top.PresentedViewController != null && !(top.PresentedViewController is UIAlertController))
					top = top.PresentedViewController;
				else if (top is UINavigationController navigation && navigation.TopViewController != null)
					top = navigation.TopViewController;
				else
					break;
			}
			var container = top as ScreenContainer;
			if (container != null)
				return container.PageName;
			var widget = top as WidgetBase;
			return widget != null && widget.ApplicationItem != null ? widget.ApplicationItem.Name : null;
		}
	}
}
