// Stand-in of the iOS SDK: the tweet composer. A tweet can be sent when the device holds a Twitter
// account (see Accounts.ACAccountStore).
using Accounts;

namespace Twitter
{
	public class TWTweetComposeViewController : UIKit.UIViewController
	{
		public static bool CanSendTweet => new ACAccountStore ().FindAccounts (new ACAccountStore ().FindAccountType (ACAccountType.Twitter)).Length > 0;

		public string InitialText { get; private set; }
		public System.Collections.Generic.List<UIKit.UIImage> Images { get; } = new System.Collections.Generic.List<UIKit.UIImage> ();
		public System.Collections.Generic.List<Foundation.NSUrl> Urls { get; } = new System.Collections.Generic.List<Foundation.NSUrl> ();

		public bool SetInitialText (string text) { InitialText = text; return true; }
		public bool AddImage (UIKit.UIImage image) { if (image == null) return false; Images.Add (image); return true; }
		public bool AddUrl (Foundation.NSUrl url) { if (url == null) return false; Urls.Add (url); return true; }
	}
}
