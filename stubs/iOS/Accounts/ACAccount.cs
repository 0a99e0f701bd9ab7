// Stand-in of the iOS SDK: an account of the account store, with its credential.
using Foundation;

namespace Accounts
{
	public class ACAccount : NSObject
	{
		public ACAccount (ACAccountType type)
		{
			AccountType = type;
		}

		public ACAccountType AccountType { get; set; }

		public ACAccountCredential Credential { get; set; }
	}
}
