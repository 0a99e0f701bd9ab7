using System;
using System.Threading.Tasks;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Helpers of the screens: walking an item's widget tree, an action sheet, and the folder the
	/// web browser keeps its pages in.
	/// </summary>
	internal static class XamarinCommon
	{
		/// <summary>
		/// The folder (under the app's storage) the web browser keeps its pages in.
		/// </summary>
		internal static string PersitentStorageWebbrowserFolder { get; set; }

		/// <summary>
		/// Calls the action for the item and each item under it (all levels when deep, else its
		/// children only) whose widget has the given PelvedorID.
		/// </summary>
		internal static void TraverseWidgetTree(string widgetId, ApplicationItem root, bool deep, Action<ApplicationItemWidget> action)
		{
			if (root == null)
				return;
			if (string.Equals(root.WidgetId, widgetId, StringComparison.OrdinalIgnoreCase))
				action(new ApplicationItemWidget(root));
			if (root.Children == null)
				return;
			foreach (var child in root.Children.ToArray())
			{
				if (deep)
					TraverseWidgetTree(widgetId, child, true, action);
				else if (string.Equals(child.WidgetId, widgetId, StringComparison.OrdinalIgnoreCase))
					action(new ApplicationItemWidget(child));
			}
		}

		/// <summary>
		/// Shows the message with the buttons (the cancel and destructive ones when given); the
		/// answer gets the index of the button tapped.
		/// </summary>
		internal static void ShowCustomActionSheet(string title, string cancelTitle, string message, string destructiveTitle, string[] buttons, Func<int, Task> answer)
		{
			var sheet = UIAlertController.Create(string.IsNullOrEmpty(title) ? null : title, message, UIAlertControllerStyle.ActionSheet);
			for (int i = 0; i < buttons.Length; i++)
			{
				var index = i;
				sheet.AddAction(UIAlertAction.Create(buttons[i], UIAlertActionStyle.Default, a => answer(index)));
			}
			if (!string.IsNullOrEmpty(destructiveTitle))
				sheet.AddAction(UIAlertAction.Create(destructiveTitle, UIAlertActionStyle.Destructive, a => answer(buttons.Length)));
			if (!string.IsNullOrEmpty(cancelTitle))
				sheet.AddAction(UIAlertAction.Create(cancelTitle, UIAlertActionStyle.Cancel, a => answer(-1)));
			var window = UIApplication.SharedApplication.KeyWindow;
			var top = window == null ? null : window.RootViewController;
			while (top != null && top.PresentedViewController != null)
				top = top.PresentedViewController;
			if (top != null)
				top.PresentViewController(sheet, true, null);
		}

		/// <summary>
		/// Runs the action each time the notification of that name is posted (the keyboard showing
		/// or hiding, for instance).
		/// </summary>
		internal static Foundation.NSObject AddObserver(Foundation.NSString name, Action<Foundation.NSNotification> action)
		{
			return Foundation.NSNotificationCenter.DefaultCenter.AddObserver(name, action);
		}
	}
}
