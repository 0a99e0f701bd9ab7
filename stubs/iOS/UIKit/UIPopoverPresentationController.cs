// Stand-in of the iOS SDK: the popover presentation of a controller (where it points from); kept, not drawn.
using CoreGraphics;

namespace UIKit
{
	public class UIPopoverPresentationController : Foundation.NSObject
	{
		internal UIPopoverPresentationController (UIViewController presented) { PresentedViewController = presented; }

		public virtual UIViewController PresentedViewController { get; private set; }
		public virtual UIBarButtonItem BarButtonItem { get; set; }
		public virtual UIView SourceView { get; set; }
		public virtual CGRect SourceRect { get; set; }
	}
}
