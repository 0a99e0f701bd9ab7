// Stand-in of the iOS SDK: an account type of the account store, by its identifier.
using Foundation;

namespace Accounts
{
	public class ACAccountType : NSObject
	{
		public static readonly NSString Facebook = new NSString ("facebook");

		public ACAccountType (string identifier)
		{
			Identifier = identifier;
		}

		public string Identifier { get; private set; }
	}
}
