// Stand-in of the iOS SDK: the tweet composer. A tweet can be sent when the device holds a Twitter
// account (see Accounts.ACAccountStore).
using Accounts;

namespace Twitter
{
	public class TWTweetComposeViewController : UIKit.UIViewController
	{
		public static bool CanSendTweet => new ACAccountStore ().FindAccounts (new ACAccountStore ().FindAccountType (ACAccountType.Twitter)).Length > 0;
	}
}
