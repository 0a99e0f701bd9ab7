// Stand-in of the iOS SDK: the activity (share) sheet. It keeps the items it was made with and shows an
// empty screen: a device here has no service to share to, so the sheet ends only when it is told the
// user's choice, calling CompletionWithItemsHandler.
using System;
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
		}

		public NSObject [] ActivityItems { get; }
		public UIActivity [] ApplicationActivities { get; }
		public virtual NSString [] ExcludedActivityTypes { get; set; }
		public virtual UIActivityViewControllerCompletion CompletionWithItemsHandler { get; set; }
		public virtual Action<NSString, bool> CompletionHandler { get; set; }

		/// <summary>Ends the sheet (stand-in only: what the user's choice does).</summary>
		public void Complete (NSString activityType, bool completed, NSError error = null)
		{
			CompletionWithItemsHandler?.Invoke (activityType, completed, null, error);
			CompletionHandler?.Invoke (activityType, completed);
		}
	}
}
