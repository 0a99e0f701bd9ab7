// Stand-in of the iOS SDK: the device's account store. A device here holds no account until a run
// names one in the setting PELVEDOR_TWITTER_ACCOUNT (environment variable; user names joined by
// ',') or a test names one with AddDeviceAccount; then access is granted and the accounts are found.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Foundation;

namespace Accounts
{
	public delegate void ACRequestCompletionHandler (bool granted, NSError error);

	public class AccountStoreOptions
	{
	}

	public class ACAccountStore : NSObject
	{
		static readonly List<ACAccount> named = new List<ACAccount> ();

		/// <summary>
		/// Names an account of the type on this device (the stand-in's own call for tests); null
		/// removes every account named this way.
		/// </summary>
		public static void AddDeviceAccount (NSString accountType, string username)
		{
			lock (named) {
				if (username == null)
					named.Clear ();
				else
					named.Add (new ACAccount (new ACAccountType (accountType), username));
			}
		}

		static IEnumerable<ACAccount> DeviceAccounts ()
		{
			var setting = System.Environment.GetEnvironmentVariable ("PELVEDOR_TWITTER_ACCOUNT");
			if (!string.IsNullOrWhiteSpace (setting))
				foreach (var name in setting.Split (new [] { ',' }, StringSplitOptions.RemoveEmptyEntries))
					yield return new ACAccount (new ACAccountType (ACAccountType.Twitter), name.Trim ());
			lock (named) {
				foreach (var account in named.ToArray ())
					yield return account;
			}
		}

		public virtual ACAccountType FindAccountType (NSString typeIdentifier) => new ACAccountType (typeIdentifier);

		public virtual ACAccount [] FindAccounts (ACAccountType accountType) =>
			DeviceAccounts ().Where (a => accountType != null && a.AccountType.Identifier == accountType.Identifier).ToArray ();

		public virtual ACAccount [] Accounts => DeviceAccounts ().ToArray ();

		public virtual void RequestAccess (ACAccountType accountType, ACRequestCompletionHandler completionHandler) =>
			RequestAccess (accountType, null, completionHandler);

		/// <summary>
		/// Granted when the device holds an account of the type; else refused with
		/// ACErrorAccountNotFound. The handler runs on a worker, as on iOS.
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
