using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Pelvedor
{
	partial class TwitterServiceProvider
	{
		/// <summary>
		/// The app's key and secret for app-only access.
		/// </summary>
		const string ApplicationKey = "YOUR_CONSUMER_KEY";
		const string ApplicationSecret = "YOUR_CONSUMER_SECRET";

		/// <summary>
		/// The user's token and secret from a login (TwitterJsonConversion.TryMakingOauthFromData);
		/// null until a user logs in.
		/// </summary>
		internal static string UserToken;
		internal static string UserTokenSecret;

		string bearerToken;

		/// <summary>
		/// The device account picked in PerformAccountSelection; the providers made after it send its requests.
		/// </summary>
		static Accounts.ACAccount signedInAccount;

		static void Signin (Accounts.ACAccount account)
		{
			signedInAccount = account;
		}

		/// <summary>
		/// Asks the API for an app-only bearer token on a worker (unless a user logged in) and
		/// then hands this provider to onCompleted: Result says whether the calls can be made.
		/// </summary>
		internal TwitterServiceProvider (Action<TwitterServiceProvider> onCompleted)
		{
			activeAccount = signedInAccount;
			Task.Run (() => {
				if (UserToken != null) {
					Result = RequestResult.AlreadyAuthorized;
				} else {
					bearerToken = RequestBearerToken ();
					Result = bearerToken != null ? RequestResult.Success : RequestResult.NeedsAuthorization;
				}
				onCompleted (this);
			});
		}

		internal RequestResult Result { get; private set; }

		/// <summary>
		/// Where a user logs in to Twitter.
		/// </summary>
		internal string OAuthUrl {
			get { return LaunchHelper.TwitterUrl + "/oauth/authorize"; }
		}

		/// <summary>
		/// The Authorization header of the calls: the user's token after a login, else the bearer
		/// token.
		/// </summary>
		internal string OAuth {
			get {
				if (UserToken != null)
					return "OAuth oauth_token=\"" + Uri.EscapeDataString (UserToken) + "\"";
				return bearerToken == null ? null : "Bearer " + bearerToken;
			}
		}

		/// <summary>
		/// Makes a provider; onLoaded gets it once its token request has ended.
		/// </summary>
		internal static bool LoadProvider (Action<TwitterServiceProvider> onLoaded)
		{
			new TwitterServiceProvider (onLoaded);
			return true;
		}

		/// <summary>
		/// True when the calls have a token (the app-only bearer token or a user's).
		/// </summary>
		internal bool BearerTokenObtained {
			get { return OAuth != null; }
		}

		/// <summary>
		/// False: the timelines are read from the API itself, not through a web page of the app.
		/// </summary>
		internal bool WebBased {
			get { return false; }
		}

		/// <summary>
		/// The address of the user timelines.
		/// </summary>
		internal string WebPath {
			get { return TWITTER_BASE_API + "statuses/user_timeline.json?include_rts=true"; }
		}

		internal string TwitterUrl {
			get { return LaunchHelper.TwitterUrl; }
		}

		/// <summary>
		/// The app's client credentials as the Authorization header of a token request.
		/// </summary>
		internal System.Collections.Generic.Dictionary<string, string> AsOAuthHeader ()
		{
			string credentials = Uri.EscapeDataString (ApplicationKey) + ":" + Uri.EscapeDataString (ApplicationSecret);
			return new System.Collections.Generic.Dictionary<string, string> { { "Authorization", "Basic " + Convert.ToBase64String (Encoding.UTF8.GetBytes (credentials)) } };
		}

		/// <summary>
		/// The token of the calls as their Authorization header.
		/// </summary>
		internal System.Collections.Generic.Dictionary<string, string> BearerAuthorizationHeaderAsDictionary ()
		{
			return new System.Collections.Generic.Dictionary<string, string> { { "Authorization", OAuth } };
		}

		/// <summary>
		/// Results a call asks for; 0 leaves it to the caller's default.
		/// </summary>
		internal int ResultsPerPage { get; set; }

		/// <summary>
		/// POST oauth2/token with the app's key and secret (client credentials); null when refused
		/// or unreachable.
		/// </summary>
		static string RequestBearerToken ()
		{
			try {
				using (var client = new WebClient ()) {
					string credentials = Uri.EscapeDataString (ApplicationKey) + ":" + Uri.EscapeDataString (ApplicationSecret);
					client.Headers [HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String (Encoding.UTF8.GetBytes (credentials));
					client.Headers [HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded;charset=UTF-8";
					var answer = JObject.Parse (client.UploadString (LaunchHelper.TwitterUrl + "/oauth2/token", "grant_type=client_credentials"));
					return (string)answer ["token_type"] == "bearer" ? (string)answer ["access_token"] : null;
				}
			} catch (Exception ex) {
				Log.Debug ("Twitter token request failed: {0}", ex.Message);
				return null;
			}
		}
	}
}
