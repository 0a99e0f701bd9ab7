using System;
using System.Collections.Generic;
using Foundation;

namespace Pelvedor
{
	/// <summary>
	/// Sends the signed-in user's requests to Twitter through the device's account.
	/// </summary>
	internal class TwitterDataController
	{
		internal static TwitterDataController SharedController { get; } = new TwitterDataController ();

		/// <summary>
		/// Posts the tweet ids (as "id") to the address; the handler gets the answer's text, or the
		/// error (also when the device has no account).
		/// </summary>
		internal void PostToUrl (string url, List<string> ids, Action<string, NSError> onComplete)
		{
			TwitterAccessIOS.GetAccountWithAccess (account => {
				if (account == null) {
					onComplete (null, new NSError (new NSString ("Twitter"), 401));
					return;
				}
				var request = new Twitter.TWRequest (NSUrl.FromString (url), new NSDictionary ("id", string.Join (",", ids)), Twitter.TWRequestMethod.Post);
				request.Account = account;
				request.PerformRequest ((responseData, urlResponse, nserror) => {
					if (nserror == null && (urlResponse == null || urlResponse.StatusCode != 200))
						nserror = new NSError (new NSString ("Twitter"), urlResponse == null ? 0 : urlResponse.StatusCode);
					onComplete (responseData?.ToString (), nserror);
				});
			});
		}
	}
}
