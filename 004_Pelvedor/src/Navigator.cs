using System;
using System.Linq;

namespace Pelvedor
{
	/// <summary>
	/// Opens the app's screens by route ("Section8/Signin/en-us/1.0/?..."): the route's second part
	/// names the screen.
	/// </summary>
	internal class Navigator
	{
		internal static Navigator Current { get; } = new Navigator();

		/// <summary>
		/// Shows the screen in front, in the app's navigation.
		/// </summary>
		internal void Set(UIKit.UIViewController controller)
		{
			AppDelegate.NavigationController?.PushViewController(controller, true);
		}

		internal void Navigate(Uri route)
		{
			var parts = route.OriginalString.Split('?')[0].Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length < 2)
				return;
			// The sign-in route opens the app's log-in item.
			var widget = parts[1] == "Signin" ? "UserLogin" : parts[1];
			var app = Services.ContextService.Context.GetApplicationOrNull();
			var item = app != null ? app.Items.FirstOrDefault(i => i.Widget == widget) : null;
			if (item != null)
				UIManager.NavigateTo(item.Name);
		}
	}
}
