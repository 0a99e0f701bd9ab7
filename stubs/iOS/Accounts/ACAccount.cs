// Stand-in of the iOS SDK: an account of the device's account store.
using System;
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
		}

		public ACAccountType AccountType { get; }
		public string Username { get; }
		public string Identifier { get; }
	}
}
