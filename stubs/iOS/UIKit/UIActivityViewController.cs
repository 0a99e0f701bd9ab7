// Stand-in of the iOS SDK: the activity (share) sheet. It keeps the items it was made with and, presented, shows
// them over the presenting screen (a text item's text, a link's address) with a Cancel button: a device here has no
// service to share to, so Cancel (dismissed, not completed) or the user's choice told to Complete ends it, calling
// CompletionWithItemsHandler.
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public delegate void UIActivityViewControllerCompletion (NSString activityType, bool completed, NSExtensionItem [] returnedItems, NSError error);

	public class UIActivity : NSObject
	{
	}

	public class UIActivityViewController : UIViewController
	{
		public UIActivityViewController (NSObject [] activityItems, UIActivity [] applicationActivities)
		{
			ActivityItems = activityItems ?? new NSObject [0];
			ApplicationActivities = applicationActivities;
			ModalPresentationStyle = UIModalPresentationStyle.OverFullScreen;
		}

		public NSObject [] ActivityItems { get; }
		public UIActivity [] ApplicationActivities { get; }
		public virtual NSString [] ExcludedActivityTypes { get; set; }
		public virtual UIActivityViewControllerCompletion CompletionWithItemsHandler { get; set; }
		public virtual Action<NSString, bool> CompletionHandler { get; set; }

		public override void LoadView ()
		{
			var screen = UIScreen.MainScreen.Bounds;
			var box = new UIView ();
			nfloat y = 16;
			foreach (var item in ActivityItems) {
				var text = (item as NSUrl)?.AbsoluteString ?? (item as NSString)?.ToString ();
				if (string.IsNullOrEmpty (text))
					continue;
				var h = UIStringMetrics.Measure (text, UIFont.SystemFontOfSize (13), new CGSize (screen.Width - 32, 0), UILineBreakMode.WordWrap).Height;
				box.AddSubview (new UILabel (new CGRect (16, y, screen.Width - 32, h)) { Text = text, Lines = 0, Font = UIFont.SystemFontOfSize (13) });
				y += h + 8;
			}
			var cancel = new UIButton (new CGRect (0, y + 8, screen.Width, 44));
			cancel.SetTitle ("Cancel", UIControlState.Normal);
			cancel.TouchUpInside += (s, e) => DismissViewController (true, () => Complete (null, false));
			box.AddSubview (cancel);
			y += 52;
			box.Frame = new CGRect (0, screen.Height - y, screen.Width, y);
			View = new UIView (screen) { BackgroundColor = UIColor.FromWhiteAlpha (0, 0.4f) };
			View.AddSubview (box);
		}

		/// <summary>Ends the sheet (stand-in only: what the user's choice does).</summary>
		public void Complete (NSString activityType, bool completed, NSError error = null)
		{
			CompletionWithItemsHandler?.Invoke (activityType, completed, null, error);
			CompletionHandler?.Invoke (activityType, completed);
		}
	}
}
