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
	}
}
