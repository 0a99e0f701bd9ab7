// Stand-in of the iOS SDK: the account store of a device with no accounts set up. A run or test
// names an account through the setting PELVEDOR_ACCOUNTS ("facebook=TOKEN;instagram=TOKEN", the
// account type's name and its token) or ACAccountStore.AddAccount; a request for access to a type
// with an account is then granted and its account holds the token.
using System;
using System.Collections.Generic;
using Foundation;

namespace Accounts
{
	public delegate void ACRequestCompletionHandler (bool granted, NSError error);

	public class ACAccountStore : NSObject
	{
		static readonly Dictionary<string, string> named = new Dictionary<string, string> (StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Names an account of the type (e.g. "facebook") with its token; a null token removes it.
		/// </summary>
		public static void AddAccount (string accountTypeIdentifier, string token)
		{
			lock (named) {
				if (token == null)
					named.Remove (accountTypeIdentifier);
				else
					named [accountTypeIdentifier] = token;
			}
		}

		static string TokenOf (string accountTypeIdentifier)
		{
			lock (named) {
				string token;
				if (named.TryGetValue (accountTypeIdentifier, out token))
					return token;
			}
			var setting = System.Environment.GetEnvironmentVariable ("PELVEDOR_ACCOUNTS") ?? "";
			foreach (var entry in setting.Split (';')) {
				int equals = entry.IndexOf ('=');
				if (equals > 0 && string.Equals (entry.Substring (0, equals).Trim (), accountTypeIdentifier, StringComparison.OrdinalIgnoreCase))
					return entry.Substring (equals + 1).Trim ();
			}
			return null;
		}

		public ACAccountType FindAccountType (string typeIdentifier)
		{
			return new ACAccountType (typeIdentifier);
		}

		/// <summary>
		/// Answers on the main loop: granted when an account of the type is named.
		/// </summary>
		public void RequestAccess (ACAccountType accountType, AccountStoreOptions options, ACRequestCompletionHandler completion)
		{
			bool granted = TokenOf (accountType.Identifier) != null;
			NSRunLoop.Main.Enqueue (() => completion (granted, null));
		}

		public ACAccount [] Accounts (ACAccountType accountType)
		{
			var token = TokenOf (accountType.Identifier);
			if (token == null)
				return new ACAccount [0];
			return new [] { new ACAccount (accountType) { Credential = new ACAccountCredential (token, null) } };
		}
	}
}
