/*
 * Calls Twitter's REST 1.1 endpoints through the Social framework, with each request signed by
 * ActiveAccount and each reply handed back as the body string plus the NSError. Parameters go into
 * a dictionary of NSStrings keyed by TwitterClient.CreateParameter, which becomes the NSDictionary
 * the request takes. When no account is set, reading ActiveAccount starts PerformAccountSelection.
 * That chain asks for access, lists the device's Twitter accounts in an alert and signs in the one
 * picked.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Foundation;
using Accounts;
using Pelvedor.New;
using Twitter;
using CoreGraphics;
using Social;
using UIKit;

namespace Pelvedor
{
	partial class TwitterServiceProvider
	{
		#region Twitter Write functions
		public void FollowUser(string screenName, Action<bool> onCompleted)
		{
			var requestUrl = new NSUrl (TWITTER_BASE_API + "friendships/create.json");

			var parameters = new NSDictionary (
				TwitterClient.CreateParameter("screen_name"), new NSString (screenName), 
				TwitterClient.CreateParameter("follow"), TwitterClient.PARAMETER_TRUE);

			var request = new SLRequest (SLServiceKind.Twitter, SLRequestMethod.Post, requestUrl, parameters);
			request.Account = ActiveAccount;

			// Success means only that no NSError came back; the HTTP status in response is not
			// looked at.
			request.PerformRequest((data, response, error) =>onCompleted(error == null));
		}
		#endregion

		#region Twitter Read Functions

		public void GetSearch(Action<string, NSError> onComplete, string query, int count = 50, long sinceId = 0)
		{
			var requestUrl = new NSUrl (TWITTER_BASE_API + "search/tweets.json");

			var p = new Dictionary<NSString, NSString>();

			p[TwitterClient.CreateParameter("q")] = new NSString (query);
			p[TwitterClient.CreateParameter("count")] = new NSString (count.ToJsonString());
			p[TwitterClient.CreateParameter("result_type")] = new NSString ("mixed");

			// A sinceId of 0 or less leaves since_id out of the request.
			if (sinceId > 0) {
				p[TwitterClient.CreateParameter("since_id")] = new NSString (sinceId.ToJsonString ());
			}

			// A Dictionary's Values and Keys enumerate in matching order, so each value lines up
			// with its key in the NSDictionary.
			var parameters = NSDictionary.FromObjectsAndKeys (p.Values.ToArray(), p.Keys.ToArray(), p.Count);

			var request = new SLRequest (SLServiceKind.Twitter, SLRequestMethod.Get, requestUrl, parameters);
			request.Account = ActiveAccount;

			// A missing body is passed on as null rather than as an empty string.
			request.PerformRequest ((data, response, error) =>onComplete (data != null ? data.ToString() : null, error));
		}

		public void GetTimeLine(string screenName, Action<string, NSError> onComplete, int count = 50, long sinceId = 0, bool trimUser = true, bool includeRetweets = true, bool includeEntities = true, bool excludeReplies = false, bool showContributersDetails = true)
		{
			var requestUrl = new NSUrl (TWITTER_BASE_API + "statuses/user_timeline.json");

			var p = new Dictionary<NSString, NSString>();
			p [TwitterClient.CreateParameter(TwitterClient.PARAMETER_SCREENNAME)] = new NSString (screenName);
			p [TwitterClient.CreateParameter(TwitterClient.PARAMETER_COUNT)] = new NSString (count.ToJsonString());

			if (sinceId > 0) 
			{
				p [TwitterClient.CreateParameter(TwitterClient.PARAMETER_SINCE_ID)] = new NSString (sinceId.ToJsonString());
			}

			p [TwitterClient.CreateParameter(TwitterClient.PARAMETER_TRIM_USER)] = trimUser ? TwitterClient.PARAMETER_TRUE : TwitterClient.PARAMETER_FALSE;
			p [TwitterClient.CreateParameter(TwitterClient.PARAMETER_INCLUDE_RETWEETS)] = includeRetweets ? TwitterClient.PARAMETER_TRUE : TwitterClient.PARAMETER_FALSE;
			p [TwitterClient.CreateParameter(TwitterClient.PARAMETER_INCLUDE_ENTITIES)] = includeEntities ? TwitterClient.PARAMETER_TRUE : TwitterClient.PARAMETER_FALSE;
			// includeEntities drives both include_entities and include_user_entities.
			p [TwitterClient.CreateParameter(TwitterClient.PARAMETER_INCLUDE_USER_ENTITIES)] = includeEntities ? TwitterClient.PARAMETER_TRUE : TwitterClient.PARAMETER_FALSE;
			p [TwitterClient.CreateParameter(TwitterClient.PARAMETER_EXCLUDE_REPLIES)] = excludeReplies ? TwitterClient.PARAMETER_TRUE : TwitterClient.PARAMETER_FALSE;
			p [TwitterClient.CreateParameter(TwitterClient.PARAMETER_SUPPORT_CONTRIBUTERS_DETAILS)] = showContributersDetails ? TwitterClient.PARAMETER_TRUE : TwitterClient.PARAMETER_FALSE;

			var parameters = NSDictionary.FromObjectsAndKeys (p.Values.ToArray(), p.Keys.ToArray(), p.Count);

			var request = new SLRequest (SLServiceKind.Twitter, SLRequestMethod.Get, requestUrl, parameters);
			request.Account = ActiveAccount;

			request.PerformRequest ((data, response, error) =>onComplete (data != null ? data.ToString() : null, error));
		}
		#endregion

		#region Twitter Interaction functions

		public void MarkFavorite(ITweet tweet, Action<string, NSError> onComplete)
		{
			var requestUrl = new NSUrl (TWITTER_BASE_API + "favorites/create.json");

			NSDictionary[] arrs = {
				new NSDictionary (TwitterClient.CreateParameter(TwitterClient.PARAMETER_ID), new NSString(tweet.Id.ToString())),
				new NSDictionary (TwitterClient.CreateParameter(TwitterClient.PARAMETER_INCLUDE_ENTITIES), TwitterClient.PARAMETER_TRUE)
			};

			// Each one-entry NSDictionary gives up its single key and value, so the two merge into
			// one two-entry dictionary; the tweet id is sent as its decimal string.
			var parameters = NSDictionary.FromObjectsAndKeys (arrs.Select(temp=> temp.Values.First()).ToArray(), arrs.Select (temp => temp.Keys.First ()).ToArray (), arrs.Length);
			var request = new SLRequest (SLServiceKind.Twitter, SLRequestMethod.Post, requestUrl, parameters);
			request.Account = ActiveAccount;

			request.PerformRequest ((data, response, error) =>onComplete (data != null ? data.ToString() : null, error));
		}

		public void RemoveFavorite(ITweet tweet, Action<string, NSError> onComplete)
		{
			var requestUrl = new NSUrl (TWITTER_BASE_API + "favorites/destroy.json");

			NSDictionary[] arrs = {
				new NSDictionary (TwitterClient.CreateParameter(TwitterClient.PARAMETER_ID), new NSString(tweet.Id.ToString())),
				new NSDictionary (TwitterClient.CreateParameter(TwitterClient.PARAMETER_INCLUDE_ENTITIES), TwitterClient.PARAMETER_TRUE)
			};

			var parameters = NSDictionary.FromObjectsAndKeys (arrs.Select(temp=> temp.Values.First()).ToArray(), arrs.Select (temp => temp.Keys.First ()).ToArray (), arrs.Length);
			var request = new SLRequest (SLServiceKind.Twitter, SLRequestMethod.Post, requestUrl, parameters);
			request.Account = ActiveAccount;

			request.PerformRequest ((data, response, error) =>onComplete (data != null ? data.ToString() : null, error));
		}

		#endregion

		#region Authentication and initialisation
		internal static readonly string CONSUMER_KEY = "YOUR_CONSUMER_KEY";
		internal static readonly string CONSUMER_SECRET = "YOUR_CONSUMER_SECRET";
		internal static readonly string ACCESS_TOKEN = "YOUR_ACCESS_TOKEN";
		internal static readonly string ACCESS_TOKEN_SECRET = "YOUR_ACCESS_TOKEN_SECRET";
		internal static readonly string CALLBACK_URL = "http://callback.example";

		internal static readonly string REQUESTTOKENURL = LaunchHelper.TwitterUrl + "/oauth/request_token";
		internal static readonly string USERAUTHORIZATIONURL = LaunchHelper.TwitterUrl + "/oauth/authorize";
		internal static readonly string ACCESSTOKENURL = LaunchHelper.TwitterUrl + "/oauth/access_token";

		/// <summary>
		/// Static initializers run in the order written, so TWITTER_BASE_API must stay above the
		/// URLs built from it; placed below them, those URLs would be built from null and miss the
		/// base.
		/// </summary>
		internal static readonly string TWITTER_BASE_API = LaunchHelper.TwitterUrl + "/1.1/";
		internal static readonly string TWITTER_SETTINGS_STRING = "account/settings.json";
		internal static readonly string TWITTER_TIMELINE_URL = TWITTER_BASE_API + "statuses/home_timeline.json";
		internal static readonly string TWITTER_FRIENDS_URL = TWITTER_BASE_API + "friends/ids.json";

		internal static readonly string TWITTER_SEARCH = TWITTER_BASE_API + "search/tweets.json";

		/// <summary>
		/// Resolved once when the type is first used, which also creates the shared account store.
		/// </summary>
		private static readonly ACAccountType TwitterAccountType  = SocialManager.AccountStore.FindAccountType (ACAccountType.Twitter);
		private ACAccount activeAccount;
		public ACAccount ActiveAccount
		{
			get
			{ 
				// Selection finishes later in callbacks, after the user picks in an alert, so this
				// read still returns null.
				if (activeAccount == null) {
					PerformAccountSelection (onCompleted: (success, wrapper) => {});
				}

				return activeAccount;
			}
			private set{ activeAccount = value;}
		}

		#endregion   

		#region Static selection functions

		/// <summary>
		/// Logs when no tweetable account exists but still reports. The list is null when the store
		/// has no accounts, and the error passed is always null.
		/// </summary>
		public static void GetAvailableAccounts(Action<bool, List<ACAccount>, NSError> onResult)
		{
			if (!TwitterHelper.HasTweetableAccounts) {
				Log.Debug ("You need to authorize against twitter first");
			}

			var acres = AccountHelper.GetAccounts (SocialManager.AccountStore, TwitterServiceProvider.TwitterAccountType);
			onResult (TwitterHelper.HasTweetableAccounts, acres.Length > 0 ? AccountHelper.ToList(acres) : null, null);
		}

		public static void PerformAccountSelection(Action<bool, TwitterServiceProvider> onCompleted, Action<UIViewController> present = null)
		{
				SocialManager.AvailableAccountRequest (TwitterServiceProvider.TwitterAccountType, (success, error) => {

					if (error != null)
						Log.Debug("keep in mind we are not able to Authenticate ourselves :" + error.ToString());
					
					GetAvailableAccounts((bool hj, List<ACAccount> accounts, NSError error2) => 
						{
							// GetAvailableAccounts passes null when there are no accounts, so an
							// empty list stands in and the checks below need no null test.
							accounts = accounts ?? new List<ACAccount> ();

							if (!TwitterHelper.IsLoggedIn ()) 
 							{
								Theme.Current.ApplySetting("Zet de intructies hier neer");
								onCompleted (false, null);
							}
							else
							{
								const string selectUserText = "Kies een gebruiker";

								var currentTitle = (string)Theme.Current.GetButtonText (selectUserText);

								var state = TwitterServiceProvider.TwitterAccountType;

								if (state == null)
								{
									Theme.Current.ApplySetting ("Scherm met autorisatie errors Twitter");

									onCompleted (false, null);

								}
								else
								{
									var profiles = accounts.Select (account => account.Username).ToList ();

									if (!accounts.Any ()) {
										Theme.Current.ApplySetting ("Scherm met nouwelijk gecreerde account en twitter");

										onCompleted (false, null);
									} 
									else 
									{
										// currentTitle becomes the cancel button at index 0, and
										// the usernames follow as buttons 1 upward.
										var alert = new UIAlertView (selectUserText, string.Empty, null, currentTitle, profiles.ToArray ());
										alert.Clicked += (sender, e) => {

											if (e.ButtonIndex == alert.CancelButtonIndex) {
												onCompleted (false, null);
												return;
											}

											// Button indexes run one past the profiles: with
											// profiles [a, b], tapping b gives index 2 and so
											// profiles[1].
											var username = profiles [(int)e.ButtonIndex - 1];
											var profile = accounts.FirstOrDefault (account => account.Username == username);

											if (profile == null) {
												Theme.Current.ApplySetting ("Scherm Touwpje");
												return;
											}

											Signin (profile);

											// After signing in, the picked name is stored on the
											// current theme's Twitter page widget.
											var tw = (TwitterPage.SerializedTwitter)Theme.Current.GetWidget (ModuleDefinition.TWITTER_PAGE);
											tw.LinkedAccountName = username;

											onCompleted (true, null);
										};

										alert.Show ();
									}
								}
							}
						}
					);

				});
			
		}
		#endregion
	}
}
