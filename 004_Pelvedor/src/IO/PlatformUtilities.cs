using System;
using Accounts;
using Foundation;

namespace Pelvedor.IO
{
	/// <summary>
	/// The device's part of the networks' sign-in: the tokens kept on the device and the request
	/// for one from the device's accounts.
	/// </summary>
	internal static class PlatformUtilities
	{
		/// <summary>
		/// The token kept under the name, or null.
		/// </summary>
		internal static string GetToken(string name)
		{
			return NSUserDefaults.StandardUserDefaults.StringForKey(name);
		}

		/// <summary>
		/// Asks the device's Facebook account for access; a granted account's token is kept as
		/// "FacebookAccessToken". Done is told whether a token is there now.
		/// </summary>
		internal static void RequestFacebookToken(Action<bool> done)
		{
			RequestToken(ACAccountType.Facebook, "FacebookAccessToken", done);
		}

		/// <summary>
		/// As RequestFacebookToken, for the device's Instagram account ("InstagramAccessToken").
		/// </summary>
		internal static void RequestInstagramToken(Action<bool> done)
		{
			RequestToken("instagram", "InstagramAccessToken", done);
		}

		/// <summary>
		/// The address with the token as its access_token, in place of one it had; without a
		/// token, the address without one.
		/// </summary>
		internal static string WithAccessToken(string url, string token)
		{
			var address = url;
			int at = address.IndexOf("access_token=", StringComparison.Ordinal);
			if (at > 0 && (address[at - 1] == '?' || address[at - 1] == '&')) {
				int end = address.IndexOf('&', at);
				address = address.Substring(0, at - 1) + (end < 0 ? "" : address[at - 1] + address.Substring(end + 1));
			}
			if (!string.IsNullOrEmpty(token)) {
				address += (address.Contains("?") ? "&" : "?") + "access_token=" + Uri.EscapeDataString(token);
			}
			return address;
		}

		static void RequestToken(string accountType, string name, Action<bool> done)
		{
			var store = new ACAccountStore();
			var type = store.FindAccountType(accountType);
			store.RequestAccess(type, new AccountStoreOptions(), (granted, error) => {
				var accounts = granted ? store.FindAccounts(type) : null;
				if (accounts != null && accounts.Length > 0 && !string.IsNullOrEmpty(accounts[0].Credential.OAuthToken)) {
					NSUserDefaults.StandardUserDefaults.SetString(accounts[0].Credential.OAuthToken, name);
					done(true);
				} else {
					done(false);
				}
			});
		}
	}
}
