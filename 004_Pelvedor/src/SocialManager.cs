/*
 * Keeps one account store for the app, made on first use, and wraps its access request so that a
 * denial can show the error's first recovery option in an alert.
 */
using Accounts;
using UIKit;

namespace Pelvedor
{
	public static class SocialManager
	{
		private static ACAccountStore activeStore;
		public static ACAccountStore AccountStore {
			get {
				if (SocialManager.activeStore == null)
					SocialManager.activeStore = new ACAccountStore ();

				return SocialManager.activeStore;
			}
		}

		public static void AvailableAccountRequest(ACAccountType TwitterAccountType, ACRequestCompletionHandler onCompleted)
		{
			SocialManager.AccountStore.RequestAccess (TwitterAccountType, (granted, error) => {

				// On denial, an alert is shown when error carries at least one recovery option,
				// then onCompleted is called.
				if(!granted)
				{
					if (error != null && error.LocalizedRecoveryOptions != null && error.LocalizedRecoveryOptions.Length > 0)
					{
						UIAlertView alert = new UIAlertView(error.LocalizedRecoveryOptions[0], error.LocalizedRecoverySuggestion, null, "Cancel", "OK");
						alert.Show();
					}
					// Both branches pass on the same granted and error values, so callers hear
					// back whether or not access was given.
					onCompleted(granted, error);
					return;
				}

				onCompleted(granted, error);
			});
		}
	}
}
