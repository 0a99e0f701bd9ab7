// Stand-in of the iOS SDK: the device's account store. A device here holds no account until a run names one in
// the setting PELVEDOR_ACCOUNTS (environment variable: "twitter=demo;facebook=TOKEN", each the kind of account and
// its user name, which is also its token) or a test names one with AddAccount; then access to that kind is
// granted and its account is found.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Foundation;

namespace Accounts
{
	public delegate void ACRequestCompletionHandler (bool granted, NSError error);

	public class ACAccountStore : NSObject
	{
		static readonly List<ACAccount> named = new List<ACAccount> ();

		/// <summary>
		/// Names an account of the kind (e.g. ACAccountType.Twitter or "facebook") on this device (the stand-in's own
		/// call for tests); a null name removes the accounts of that kind named this way.
		/// </summary>
		public static void AddAccount (string accountType, string name)
		{
			var type = new ACAccountType (accountType);
			lock (named) {
				if (name == null)
					named.RemoveAll (a => a.AccountType.Name == type.Name);
				else
					named.Add (new ACAccount (type, name));
			}
		}

		static IEnumerable<ACAccount> DeviceAccounts ()
		{
			var setting = System.Environment.GetEnvironmentVariable ("PELVEDOR_ACCOUNTS") ?? "";
			foreach (var entry in setting.Split (new [] { ';' }, StringSplitOptions.RemoveEmptyEntries)) {
				var equals = entry.IndexOf ('=');
				if (equals > 0)
					yield return new ACAccount (new ACAccountType (entry.Substring (0, equals).Trim ()), entry.Substring (equals + 1).Trim ());
			}
			lock (named) {
				foreach (var account in named.ToArray ())
					yield return account;
			}
		}

		public virtual ACAccountType FindAccountType (string typeIdentifier) => new ACAccountType (typeIdentifier);

		public virtual ACAccount [] FindAccounts (ACAccountType accountType) =>
			DeviceAccounts ().Where (a => accountType != null && a.AccountType.Name == accountType.Name).ToArray ();

		public virtual void RequestAccess (ACAccountType accountType, ACRequestCompletionHandler completionHandler) =>
			RequestAccess (accountType, null, completionHandler);

		/// <summary>
		/// Granted when the device holds an account of the kind; else refused with ACErrorAccountNotFound. The
		/// handler runs on a worker, as on iOS.
		/// </summary>
		public virtual void RequestAccess (ACAccountType accountType, AccountStoreOptions options, ACRequestCompletionHandler completionHandler)
		{
			bool granted = FindAccounts (accountType).Length > 0;
			NSError error = granted ? null : new NSError (new NSString ("com.apple.accounts"), 6, NSDictionary.FromObjectsAndKeys (
				new NSObject [] { new NSString ("No account of this type is set up on the device."), new NSString ("Add an account in Settings."), NSArray.FromStrings ("Settings") },
				new NSObject [] { NSError.LocalizedDescriptionKey, new NSString ("NSLocalizedRecoverySuggestion"), new NSString ("NSLocalizedRecoveryOptions") }));
			Task.Run (() => completionHandler?.Invoke (granted, error));
		}
	}
}
