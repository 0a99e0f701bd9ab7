// Stand-in of the iOS SDK: a kind of account (Twitter, Facebook ...), by its identifier.
using Foundation;

namespace Accounts
{
	public class ACAccountType : NSObject
	{
		public static NSString Twitter { get; } = new NSString ("com.apple.twitter");
		public static NSString Facebook { get; } = new NSString ("com.apple.facebook");

		public ACAccountType (string identifier)
		{
			Identifier = identifier;
		}

		public string Identifier { get; }

		/// <summary>The kind's short name, as the setting names it: "twitter" for com.apple.twitter.</summary>
		internal string Name => (Identifier ?? "").Substring ((Identifier ?? "").LastIndexOf ('.') + 1).ToLowerInvariant ();

		public bool AccessGranted => new ACAccountStore ().FindAccounts (this).Length > 0;
	}
}
