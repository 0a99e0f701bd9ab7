using UIKit;
using CoreGraphics;

namespace Pelvedor
{
	/// <summary>
	/// The detail's views: the status line over the scrolling form; a swipe left shows the next
	/// record, a swipe right the previous one.
	/// </summary>
	partial class SFObjectDetailController
	{
		UIScrollView scrViewMain;
		UILabel LblStatus;

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			LblStatus = new UILabel(new CGRect(0, 0, View.Bounds.Width, 0));
			scrViewMain = new UIScrollView(new CGRect(0, 0, View.Bounds.Width, View.Bounds.Height));
			View.AddSubviews(LblStatus, scrViewMain);
			View.AddGestureRecognizer(new UIPanGestureRecognizer(pan => {
				if (pan.State != UIGestureRecognizerState.Ended)
					return;
				var moved = pan.TranslationInView(View).X;
				if (moved < 0)
					Next();
				else if (moved > 0)
					Previous();
			}));
		}
	}
}
