/*
 * Keeps both columns of a split view on screen. It asks for AllVisible whenever the split view is
 * about to show its hidden controller or present it in a popover.
 */
using UIKit;

namespace Pelvedor
{
	class MYSplitDelegate : UISplitViewControllerDelegate
	{
		public override void WillShowViewController (UISplitViewController svc, UIViewController aViewController, UIBarButtonItem button)
		{
			svc.PreferredDisplayMode = UISplitViewControllerDisplayMode.AllVisible;
		}

		public override void WillPresentViewController (UISplitViewController svc, UIPopoverController pc, UIViewController aViewController)
		{
			svc.PreferredDisplayMode = UISplitViewControllerDisplayMode.AllVisible;
		}
	}

}
