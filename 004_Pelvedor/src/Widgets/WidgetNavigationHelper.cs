using System;
using System.Collections.Generic;
using System.Linq;
using UIKit;

namespace Pelvedor.Widgets
{
	/// <summary>
	/// Opens a path of items: the screens of the path already open are gone back to, the others
	/// pushed in order.
	/// </summary>
	internal static class WidgetNavigationHelper
	{
		/// <summary>
		/// Opens the items as the path of screens. The values (e.g. "targetuser") are kept as the
		/// content service's filter values under their names. An item whose configuration names a
		/// user ("identifier"), or a path with a "targetuser", is a conversation with that user:
		/// the user goes in filter slot 3, and a chat item opens as the conversation (its widget and
		/// data connector).
		/// </summary>
		internal static void NavigateTo(UI ui, IEnumerable<ApplicationItem> items, Dictionary<string, string> values = null)
		{
			var path = (items ?? Enumerable.Empty<ApplicationItem>()).Where(item => item != null).ToList();
			if (path.Count == 0)
				return;

			if (values != null)
				foreach (var value in values)
					WidgetBase.ContentProvider.SetFilterValue(value.Key, value.Value);

			var navigation = FindNavigation();
			if (navigation == null)
				return;

			// The deepest item of the path that is open already: the path goes on from its screen.
			var start = -1;
			UIViewController startController = null;
			for (var i = path.Count - 1; i >= 0 && startController == null; i--)
			{
				startController = navigation.ViewControllers.OfType<WidgetBase>().LastOrDefault(widget => widget.DisplayedApplicationItem == path[i] || widget.ApplicationItem == path[i]);
				if (startController != null)
					start = i;
			}
			if (startController != null && navigation.TopViewController != startController)
				navigation.PopToViewController(startController, false);

			for (var i = start + 1; i < path.Count; i++)
			{
				var item = path[i];
				string targetUser;
				var identifier = item.Configuration.GetDefault<string>("identifier", values != null && values.TryGetValue("targetuser", out targetUser) ? targetUser : null);
				if (!string.IsNullOrEmpty(identifier))
				{
					WidgetBase.ContentProvider.SetFilterValue("filter3", identifier);
					if (item.Widget == Environment.WidgetNames.Chat)
						item.Widget = "InternalChatConversation";
				}
				UIManager.PushViewControllerDW(navigation, item, i == path.Count - 1);
			}
		}

		static UINavigationController FindNavigation()
		{
			var top = AppDelegate.RootViewController;
			while (top != null && top.PresentedViewController != null)
				top = top.PresentedViewController;
			return top as UINavigationController ?? (top != null ? top.NavigationController : null);
		}
	}
}
