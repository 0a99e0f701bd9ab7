using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Pelvedor;

namespace Consument.iOS
{
	/// <summary>
	/// Twitter calls of the follow overlay.
	/// </summary>
	internal static class AFHTwitter
	{
		/// <summary>
		/// Follows the account with the device's Twitter account: (true, its screen name, its screen
		/// name) or (false, what went wrong, null).
		/// </summary>
		internal static Task<Tuple<bool, string, string>> FollowUser (string screenName)
		{
			var answer = new TaskCompletionSource<Tuple<bool, string, string>> ();
			TwitterAccessIOS.Follow (screenName, true, (success, error) =>
				answer.TrySetResult (success ? Tuple.Create (true, screenName, screenName)
					: Tuple.Create (false, error ?? "Er is geen Twitter account op dit toestel dat kan volgen.", (string)null)));
			return answer.Task;
		}

		/// <summary>
		/// Fetches the account's profile picture into a file: onResult gets its path, whether it
		/// came and whether it was there already.
		/// </summary>
		internal static void TwitterProfileImageUrl (string screenName, Action<string, bool, bool> onResult)
		{
			var file = Path.Combine (Path.GetTempPath (), "Pelvedor", "twitter-" + screenName + ".png");
			if (File.Exists (file)) {
				onResult (file, true, true);
				return;
			}
			TwitterServiceProvider.LoadProvider (provider => {
				try {
					using (var client = new WebClient ()) {
						foreach (var header in provider.BearerAuthorizationHeaderAsDictionary ())
							client.Headers [header.Key] = header.Value;
						var tweets = JArray.Parse (client.DownloadString (provider.WebPath + "&screen_name=" + Uri.EscapeDataString (screenName) + "&count=1"));
						var image = tweets.Count > 0 ? (string)tweets [0] ["user"] ["profile_image_url_https"] ?? (string)tweets [0] ["user"] ["profile_image_url"] : null;
						Directory.CreateDirectory (Path.GetDirectoryName (file));
						new WebClient ().DownloadFile (image, file);
					}
					onResult (file, true, false);
				} catch (Exception ex) {
					Log.Debug ("No profile picture of {0}: {1}", screenName, ex.Message);
					onResult (null, false, false);
				}
			});
		}
	}
}
