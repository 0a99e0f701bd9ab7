using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Shows a screen from a bar button, and reads a button's titles.
	/// </summary>
	internal static class PopoverExtensions
	{
		/// <summary>
		/// The controller is presented from the view's screen, pointing at the bar button on a large screen.
		/// </summary>
		internal static void ShowInPopoverFromView(this UIBarButtonItem item, UIView view, UIViewController controller)
		{
			var presenter = UIApplication.SharedApplication.KeyWindow.RootViewController;
			var popover = (controller as UIAlertController)?.PopoverPresentationController;
			if (popover != null)
				popover.BarButtonItem = item;
			presenter.PresentViewController(controller, true, null);
		}

		/// <summary>
		/// The button's title in its selected state.
		/// </summary>
		internal static string SelectedTitle(this UIButton button)
		{
			return button.Title(UIControlState.Selected);
		}
	}
}
