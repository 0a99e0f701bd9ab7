// Stand-in of the iOS SDK: an account of the device's account store, with its credential (its token).
using Foundation;

namespace Accounts
{
	public class ACAccount : NSObject
	{
		internal ACAccount (ACAccountType accountType, string username)
		{
			AccountType = accountType;
			Username = username;
			Identifier = accountType.Identifier + "/" + username;
			Credential = new ACAccountCredential (username, null);
		}

		public ACAccountType AccountType { get; }
		public string Username { get; }
		public string Identifier { get; }
		public ACAccountCredential Credential { get; set; }
	}
}
