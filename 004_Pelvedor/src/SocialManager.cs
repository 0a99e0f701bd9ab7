using Accounts;
using UIKit;

namespace Pelvedor
{
	public static class SocialManager
	{
		private static ACAccountStore activeStore;
		/// <summary>
		/// Lazily creates one shared store; creation is not locked.
		/// </summary>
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

				// On denial, onCompleted is never called. The alert expects error to be non-null
				// with at least one recovery option.
				if(!granted)
				{
					UIAlertView alert = new UIAlertView(error.LocalizedRecoveryOptions[0], error.LocalizedRecoverySuggestion, null, "Cancel", "OK");
					alert.Show();
					return;
				}

				onCompleted(granted, error);
			});
		}
	}
}
