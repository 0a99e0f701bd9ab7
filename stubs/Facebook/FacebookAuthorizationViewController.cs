// Stand-in of the Facebook SDK: the view in which the user signs in to Facebook and grants the app's
// permissions. It signs in with the device's Facebook account (the Accounts stand-in, named by the setting
// PELVEDOR_ACCOUNTS, e.g. "facebook=TOKEN"): once shown, it reports that account's token; with no account
// it stays open and reports nothing, as when the user does not sign in.
using System;
using System.Linq;
using Accounts;
using UIKit;

namespace Facebook
{
	public class FacebookAuthorizationViewController : UIViewController
	{
		public FacebookAuthorizationViewController (string appId, string appSecret, string [] permissions)
		{
			AppId = appId;
			AppSecret = appSecret;
			Permissions = permissions;
		}

		public string AppId { get; }
		public string AppSecret { get; }
		public string [] Permissions { get; }

		/// <summary>The user signed in: the access token and when it expires.</summary>
		public event Action<string, DateTime> AuthorizationSucceeded;

		public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear (animated);
			var store = new ACAccountStore ();
			var account = store.FindAccounts (store.FindAccountType (ACAccountType.Facebook)).FirstOrDefault ();
			var token = account?.Credential?.OAuthToken;
			if (!string.IsNullOrEmpty (token))
				BeginInvokeOnMainThread (() => AuthorizationSucceeded?.Invoke (token, DateTime.Now.AddDays (60)));
		}
	}
}
