// Stand-in of the iOS SDK: a kind of account (Twitter, Facebook ...), by its identifier.
using System;
using Foundation;

namespace Accounts
{
	public class ACAccountType : NSObject
	{
		public static NSString Twitter { get; } = new NSString ("com.apple.twitter");
		public static NSString Facebook { get; } = new NSString ("com.apple.facebook");

		internal ACAccountType (NSString identifier)
		{
			Identifier = identifier?.ToString ();
		}

		public string Identifier { get; }

		public bool AccessGranted => new ACAccountStore ().FindAccounts (this).Length > 0;
	}
}
