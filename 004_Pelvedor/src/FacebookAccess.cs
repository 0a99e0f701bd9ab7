using System;
using System.Threading.Tasks;
using ObjCRuntime;
using Foundation;
using UIKit;
using Facebook;
using System.Dynamic;

using WebKit;
using CoreGraphics;

namespace Pelvedor {
	class FacebookAccess {
		#region Private variables
		string AppId;
		string AppSecret;
		#endregion

		#region Constant Strings
		const string USERNAME = "FBUserName";
		const string USERID = "FBId";

		string opgehaaldeToken = null;
		#endregion

		#region Computed Properties
		/// <summary>
		/// Returns the username of the logged in user.
		/// </summary>
		/// <value>The username.</value>
		public FacebookModel.User LogedInUser {
			get {
				return logedInUser;
			}
		}
        #endregion

        #region Private helper methods

		FacebookModel.User logedInUser;

        void SaveUser(string userName, string userId)
        {
			var values = new FacebookModel.User();
			values.name = userName;
			values.id = userId;
			Log.Debug("Username: " + userName + "\nID: " + userId + "\nSaving in Constant.Services");
			Constant.Services["facebookUser"] = values.ToString();

            logedInUser = values;
        }
		void SaveAccessToken(string accesToken)
        {
			Constant.DWSettings.Save("FBAccessToken", accesToken);
            opgehaaldeToken = accesToken;
        }
        void ClearSavedUserAndAccessToken ()
		{
            SaveUser(null, null);
			SaveAccessToken(null);
		}

        #endregion

        #region Public methods

        /// <summary>
        /// Logins the specified onSucces callback.
        /// </summary>
        /// <param name="onSucces">On succes.</param>
        public void Login(Action onSucces, UIViewController parent = null) {
			using (var p_autoreleasepool = new NSAutoreleasePool()) {
				Log.Debug("Step 1: Create FacebookAuthorizationViewController.");
				var fac = new FacebookAuthorizationViewController(AppId, AppSecret, new[] { "email", "user_actions.news", "user_birthday" });

				// Runs once the authorization view reports success; the token is saved before the
				// user lookup so AccessToken is set even if that lookup fails.
				fac.AuthorizationSucceeded += (accessToken, expires) => {
					using (var p_autoreleasepool1 = new NSAutoreleasePool()) {
						fac.DismissViewController(true, null);
						Log.Debug("Step 1a: Retrieved accesstoken.");
						Log.Debug("Step 2: Call FacebookModel.LoadUserAsync with retrieved accesstoken");
						SaveAccessToken(accessToken);

						// Guards the success callback so onSucces runs at most once per
						// authorization, however often the parse handler calls getUser.
						bool hadCallback = false;
						Action<FacebookModel.User, string> getUser = (user, error) => {
							Log.Debug("Step 2b: FacebookModel.LoadUserAsync callback with user: " + user + " AND error: " + error);

							// onSucces is called whether or not a user was parsed, so callers must
							// not assume LogedInUser is set.
							if (onSucces != null && hadCallback == false) {
								hadCallback = true;
								Log.Debug("Step 3: Username and ID found: Call onSucces callback");
								onSucces();
							}
						};

						// An empty token clears the in-memory token and restarts the login without
						// the parent controller, so the new view is shown from the key window's
						// root controller.
						if(String.IsNullOrEmpty(accessToken)) {
							Log.Error("There is a accesstoken but it is null or empty!");
							InvalidateAccesToken();
							Login(onSucces);
							return;
						}

						var dataSource = DataSourceLocator.Instance.GetReadOnlyDataSource<string, string>("FacebookUser", GlobalSettings.ApplicationId);
						try {
							// The full URL, including the token, is used as the cache key.
							dataSource.CreateCacheKeyDelegate = (url, s) => url;
							dataSource.DataSourceParseHandler = (s, network) => {
									var user = Json.Deserialize<FacebookModel.User>(s);
									if (user != null) {
										SaveUser(user.name, user.id);
										getUser(user, null);
									} else {
										getUser(null, null);
									}
									return user;
							};

							// ForceLoad is passed so a new token always triggers a fresh lookup
							// instead of a cached user.
							dataSource.LoadAsync("{0}FBAccessToken={1}".Fmt(GlobalSettings.WebsiteRoot, accessToken), null, LoadOptions.ForceLoad);
						} catch (Exception ex) {
							InvalidateAccesToken();
							Constant.DWSettings.Save("OpenGraphAccessToken", "");
							Constant.DWSettings.Save("OpenGraphAccessTokenExpires", "");
							ClearSavedUserAndAccessToken();
						}
					}
				};

				// Without a parent the view is shown from the key window's root view controller.
				if (parent != null) {
					parent.ShowViewController(fac, parent);
				} else {
					UIApplication.SharedApplication.KeyWindow
						.RootViewController.ShowViewController(fac, new NSObject());
				}
			}
		}

		/// <summary>
		/// Executes the code when logged in, otherwise it starts the login process and the code is called after login is finished.
		/// </summary>
		/// <param name="code">Code.</param>
		public void ExecuteWithPermission (Action code, UIViewController parent = null)
		{
			// Always runs the full login flow, even when a token is already stored.
			Login (code, parent);
		}

		string KEY {
			get {
				return "facebook_access";
			}
		}

        /// <summary>
        /// Gets the access token.
        /// </summary>
        /// <value>The access token.</value>
        public string AccessToken {
			get {
				return opgehaaldeToken;
			}
        }

        /// <summary>
        /// Invalidates the access tokens.
        /// </summary>
        public void InvalidateAccesToken() {
			opgehaaldeToken = null;
        }

        /// <summary>
        /// Determines whether this instance has a valid access token.
        /// </summary>
        /// <returns><c>true</c> if this instance has access token; otherwise, <c>false</c>.</returns>
        public bool HasAccessToken {
			get {
				return IsLoggedin;
			}
		}

        /// <summary>
        /// Loads the access token (async), if it is already in memory then onDone is called immidiatly
        /// with the proper information.
        /// </summary>
        /// <param name="onDone">On done.</param>
        public void GetAccessTokenAsync (Action<bool, object> onDone)
		{
            // Fails fast because every path below ends in a call to onDone.
            if(onDone == null) {
				throw new ArgumentNullException("onDone", "onDone can't be null");
			}

            // A token already in memory completes synchronously, with no request.
            if(!String.IsNullOrEmpty(AccessToken)) {
                onDone(true, null);
                return;
            }

            var dataSource = DataSourceLocator.Instance.GetReadOnlyDataSource<string,string,string>("FacebookAccessToken", GlobalSettings.ApplicationId);

			dataSource.CreateCacheKeyDelegate = (url, s) => {
				return url;
            };

            dataSource.DataSourceParseHandler = (s, network) => {
                SaveAccessToken(s);
                return s; 
            };
            // The continuation runs on the caller's synchronization context, so onDone can touch
            // UI when called from the main thread; a fault passes the exception as the second
            // argument.
            dataSource.LoadAsync("{0}FBAccessToken=&FBRenew=1".Fmt(GlobalSettings.WebsiteRoot), null, LoadOptions.ForceLoad)
            .ContinueWith(t=>{
				if(t.IsFaulted) {
					onDone(false, t.Exception);
                } else {
					onDone(true, null);
                }
			}, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Logout the FacebookAccess instance.
        /// </summary>
		public void Logout ()
		{
			// Clears the memory token, both stored token settings, and the saved user;
			// SaveUser(null, null) still stores an empty user object rather than removing the
			// entry.
			InvalidateAccesToken ();
			Constant.DWSettings.Save("OpenGraphAccessToken", "");
			Constant.DWSettings.Save("OpenGraphAccessTokenExpires", "");
			ClearSavedUserAndAccessToken ();
		} 

        /// <summary>
        /// Determines whether this instance is loggedin. This means we have a valid access token.
        /// </summary>
        /// <returns><c>true</c> if this instance is loggedin; otherwise, <c>false</c>.</returns>
		public bool IsLoggedin {
			get {
				// Logged in means a non-empty "FBAccessToken" setting; null and "" both count as
				// logged out.
				string accessToken = Constant.DWSettings.Load("FBAccessToken");
				return accessToken != null && accessToken.Length > 0;
			}
		}
		#endregion

		static FacebookAccess defaultAccess;

		/// <summary>
		/// The app's access to Facebook, made on first use.
		/// </summary>
		public static FacebookAccess Default {
			get {
				return defaultAccess ?? (defaultAccess = new FacebookAccess());
			}
		}

		/// <summary>
		/// Once signed in, posts the text (with the link and the icon, when given) to the user's
		/// Facebook wall; done is told the signed-in user and whether Facebook took the post.
		/// </summary>
		public void ShareString(UIView viewToAdd, string text, UIViewController parent, string linkUrl, string iconUrl, Action<FacebookModel.User, bool> done)
		{
			ExecuteWithPermission(() => {
				var form = new System.Collections.Generic.Dictionary<string, string> { { "message", text }, { "access_token", AccessToken ?? "" } };
				if (!String.IsNullOrEmpty(linkUrl))
					form["link"] = linkUrl;
				if (!String.IsNullOrEmpty(iconUrl))
					form["picture"] = iconUrl;
				bool posted;
				try {
					using (var client = new System.Net.Http.HttpClient())
						posted = client.PostAsync(Pelvedor.Dataconnectors.Facebook.FacebookSetup.GraphUrl + "me/feed", new System.Net.Http.FormUrlEncodedContent(form)).Result.IsSuccessStatusCode;
				} catch (AggregateException ex) {
					Log.Error(ex.GetBaseException());
					posted = false;
				}
				if (done != null)
					done(LogedInUser, posted);
			}, parent);
		}
    }
}
