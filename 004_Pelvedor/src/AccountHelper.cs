using System.Collections.Generic;
using Accounts;

namespace Pelvedor
{
	/// <summary>
	/// The device's accounts of a kind (Twitter, Facebook) from its account store.
	/// </summary>
	internal static class AccountHelper
	{
		/// <summary>
		/// The store's accounts of the kind; empty when the device holds none.
		/// </summary>
		internal static ACAccount[] GetAccounts (ACAccountStore store, ACAccountType accountType)
		{
			return store.FindAccounts (accountType) ?? new ACAccount[0];
		}

		internal static List<ACAccount> ToList (ACAccount[] accounts)
		{
			return new List<ACAccount> (accounts);
		}
	}
}
