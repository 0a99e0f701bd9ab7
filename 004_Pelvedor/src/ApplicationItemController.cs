using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Shows an item's screen on a navigation controller.
	/// </summary>
	internal static class ApplicationItemController
	{
		/// <summary>
		/// Pushes the screen with the app's push animation.
		/// </summary>
		internal static void CustomPush(UINavigationController navigationController, UIViewController controller)
		{
			navigationController.PushViewController(controller, true);
		}

		/// <summary>
		/// What a screen loads when it is initialized for its item.
		/// </summary>
		[System.Flags]
		internal enum LogFlags
		{
			Initial = 1,
			LoadPropertySources = 2,
			LoadDataSourceChildItemTemplates = 4,
			ChildItemTemplates = 8,
			DisplayDetails = 16,
			Search = 32
		}
	}
}
