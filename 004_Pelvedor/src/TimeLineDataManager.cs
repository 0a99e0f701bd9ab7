/*
 * Loads tweets for one screen name and for a set of screen names merged into one list.
 * TwitterDataUserManager first obtains a service provider, optionally after a configured delay.
 * Update then picks one of three request paths: a web-based external request, a bearer-token
 * download, or an OAuth token request. The responses of the shown request builders go to Parse,
 * which appends the parsed tweets under a lock and raises the completed notification.
 * TwitterDataUseUsersAsFilterManager owns one user manager per screen name, subscribes to their
 * events, and copies each manager's tweets into its own list, deduplicated by Id and optionally
 * filtered by a word.
 */
using System;
using ObjCRuntime;
using Foundation;
using UIKit;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;

namespace Pelvedor
{
	[Preserve (AllMembers=true)]
	internal partial class TwitterDataUserManager: IUrlDataUpdated<string>, ITwitterDataSource
	{
		/// <summary>
		/// The tweets gathered so far; Parse appends to it and TimeLine copies it, both while
		/// holding timelinelock.
		/// </summary>
		private List<Tweet> timeline = new List<Tweet> ();
		private object timelinelock = new object ();
		private bool isupdating;
		/// <summary>
		/// Null until ProviderCallback runs; Update and the request builders dereference it, so
		/// they must not run before the provider has loaded.
		/// </summary>
		private TwitterServiceProvider serviceProvider;

		private string username;
		private IDataRequest request;
		private int resultsPerPage;
		public TwitterDataUserManager (string userName, int resultsPerPage = 40)
		{
			// Setup stores the user name and page size before the provider is requested, so the
			// first Update (from the provider's callback) has them.
			Setup (userName, resultsPerPage);
			// With no delay configured, LoadProvider is called directly here, so if it calls back
			// at once, ProviderCallback and the first Update run before the constructor returns.
			GetProvider(ProviderCallback);
		}

		/// <summary>
		/// Reads an optional delay in seconds from ConfigurationStrings under
		/// "__SERVICE_ACCOUNT_PROVIDER_SHORT_DELAY"; a value that is not an integer makes int.Parse
		/// throw. With a positive delay, a thread-pool task sleeps and then loads the provider, so
		/// this method returns at once and the callback arrives off the calling thread. With zero,
		/// a negative value or no setting, LoadProvider is called directly.
		/// </summary>
		public static void GetProvider ( Action<TwitterServiceProvider> callback) {

			int delayInSeconds = 0;
			string interval = "";

			if ( ConfigurationStrings.TryGetValue("__SERVICE_ACCOUNT_PROVIDER_SHORT_DELAY", out interval ))
			{
				delayInSeconds = int.Parse (interval);
			}

			Action doCallback = delegate
			{
				bool success = TwitterServiceProvider.LoadProvider (delegate(TwitterServiceProvider loadedProvider) {
					callback(loadedProvider);
				});

			};

			if ( delayInSeconds > 0 )
			{
				Task.Run(()=>{
					Thread.Sleep(delayInSeconds * 1000);
					doCallback();
				});
				return;
			}

			doCallback();

		}

		/// <summary>
		/// Stores the provider and starts the first load.
		/// </summary>
		private void ProviderCallback (TwitterServiceProvider provider)
		{
			serviceProvider = provider;
			Update ();
		}

		void Setup ( string username, int resultsPerPage = 40)
		{
			this.resultsPerPage = resultsPerPage;
			this.username = username;
		}

		public string Username { get { return username; } set{ username = value; }}
		public IDataRequest Request{ get; private set; }
		public int ResultsPerPage{ get; private set; }
		/// <summary>
		/// Hands out a copy taken under the lock, so callers can enumerate it while Parse appends.
		/// </summary>
		public List<Tweet> TimeLine {
			get {
				lock ( timelinelock )
				{
					return new List<Tweet>( timeline );
				}
			} 
		}

		public bool IsUpdateing {
			get {
				return isupdating;
			}
		}

		/// <summary>
		/// Returns the live list without taking timelinelock, unlike TimeLine.
		/// </summary>
		public List<Tweet> TimeLineReference {
			get {
				return timeline;
			}
		}

		/// <summary>
		/// Compares the seconds since midnight with lastRefresh: with lastRefresh 3600 and the
		/// clock at 3700 the gap is 100 s, and the result is true only if that exceeds
		/// __UPDATE_DELAY_IN_SECONDS.
		/// </summary>
		public bool CanRefresh {
			get {
				return ((DateTime.Now.TimeOfDay).TotalSeconds - lastRefresh) > __UPDATE_DELAY_IN_SECONDS;
			}
		}

		public event DidUpdateEventHandler OnUpdateCompleted;
		public event DidUpdateFailedEventHandler OnUpdateFailed;
		/// <summary>
		/// Builds a POST to /oauth2/token with the client-credentials grant and the provider's
		/// OAuth header, records it as Request and starts it; the response is handed to Parse, as
		/// the timeline responses are. Splitting the body on '&amp;' yields the single entry
		/// "grant_type=client_credentials".
		/// </summary>
		void SetupUserAuthorizedNetworkRequest ()
		{
			string requestBearer = LaunchHelper.TwitterUrl + "/oauth2/token";
			string body = "grant_type=client_credentials";
			System.Collections.Generic.List<String> bodyList = new System.Collections.Generic.List<string> ();

			foreach (string var in body.Split('&'))
			{
				bodyList.Add( var );
			}


			//give an empty array
			NetworkRequest bearerRequest = new NetworkRequest(requestBearer, new string[]{}, serviceProvider.WebPath, bodyList, true, serviceProvider.AsOAuthHeader(), RequestType.POST);

			// Request is set before the request starts so UrlDataUpdated can reuse its header and
			// body.
			Request = bearerRequest;

			WebDataController.SharedController.StartRequest (bearerRequest, Parse);

		}

		/// <summary>
		/// Without a bearer token it falls back to the token request and returns.
		/// </summary>
		void SetupNetworkRequest ()
		{
			if (!serviceProvider.BearerTokenObtained) {
				SetupUserAuthorizedNetworkRequest ();
				return;
			}

			// screen_name and count go into the query string; the values list repeats count and
			// adds q, include_entities, include_rts and show_user.
			string requestHeader = serviceProvider.TwitterUrl + "/1.1/statuses/user_timeline.json?screen_name=" + username + "&count=" + resultsPerPage;
			System.Collections.Generic.List<String> values = new System.Collections.Generic.List<string> ();

			values.Add ("q=" + username);
			values.Add ("include_entities=true");
			values.Add ("include_rts=true");
			values.Add ("show_user=true");
			values.Add ("count=" + resultsPerPage);


			NetworkRequest bearerRequest = new NetworkRequest ( requestHeader, new string[]{}, serviceProvider.WebPath, values, true, serviceProvider.BearerAuthorizationHeaderAsDictionary(), RequestType.GET, true);

			Request = bearerRequest;

			WebDataController.SharedController.StartRequest (bearerRequest, Parse);

		}

		/// <summary>
		/// For web-based providers: appends screen_name and count to the provider's WebPath and
		/// sends it unsigned (false and an empty header dictionary). Example: WebPath "feed?k=1",
		/// user "ann" and 40 give "feed?k=1&amp;screen_name=ann&amp;count=40", and splitting on
		/// '&amp;' yields "feed?k=1", "screen_name=ann" and "count=40" as the values.
		/// </summary>
		void SetupExternalRequest ()
		{
			string requestHeader = serviceProvider.WebPath + "&screen_name=" + username + "&count=" + resultsPerPage;
			System.Collections.Generic.List<String> values = new System.Collections.Generic.List<string> ();

			foreach (string var in requestHeader.Split('&'))
			{
				values.Add( var );
			}

			NetworkRequest bearerRequest = new NetworkRequest (requestHeader, new string[]{}, serviceProvider.WebPath, values, false, new System.Collections.Generic.Dictionary<string, string>(), RequestType.GET);

			Request = bearerRequest;

			WebDataController.SharedController.StartRequest (bearerRequest, Parse);

		}

		/// <summary>
		/// Chooses the load path from the provider. A web-based provider goes to
		/// SetupExternalRequest. With a bearer token, the URL download starts with this manager
		/// passed as the IUrlDataUpdated listener. Otherwise SetupNetworkRequest runs, which in
		/// this branch always issues the token request.
		/// </summary>
		public void Update (bool forceUpdate = false)
		{
			// Guards against overlapping loads; isupdating is set to true here and reset when the
			// load has ended.
			if (isupdating) {

				return;
			}


			// Set before any request starts, so a second Update arriving while this one builds its
			// request returns early.
			isupdating = true;

			if (serviceProvider.WebBased) {
				SetupExternalRequest ();
			} else {
				if (serviceProvider.BearerTokenObtained)
				{
					WebDataController.SharedController.DownloadDataFromUrl (serviceProvider.TwitterUrl, this);
				}
				else
				{
					SetupNetworkRequest ();

				}
		     }
		}

		/// <summary>
		/// Runs on whatever thread the network callback uses, hence the lock around the append; the
		/// new tweets are added to those already held, so each load adds to the list rather than
		/// replacing it.
		/// </summary>
		void Parse (string input)
		{
			// parse input

			var parser = new TwitterParser (input);
			bool parseError;
			List<Tweet> tweets = parser.Parse (out parseError);

			lock ( timelinelock )
			{
				timeline.AddRange( tweets);
			}

			DoNotifyUpdates (false);
		}

		/// <summary>
		/// Called through IUrlDataUpdated&lt;string&gt;. If no request exists yet it builds one,
		/// which also starts that request, then downloads from TwitterUrl with the request's header
		/// and body. A null result is reported as a failure with the NSUrlErrorDomain no-permission
		/// error made up front; any other result goes to Parse.
		/// </summary>
		public void UrlDataUpdated (string id)
		{
			var error = NSError.FromDomain (NSError.NSUrlErrorDomain, (int)NSUrlError.NoPermissionsToReadFile);
			Action<string, System.Exception> onCompleted = delegate(string data, System.Exception arg2) {

				if (data != null)
				{
					Parse (data);
				}
				else
				{
					DoNotifyUpdateFailed (error, Request);
				}
			};

				if (Request == null) {

					if (!serviceProvider.BearerTokenObtained) {
						SetupUserAuthorizedNetworkRequest ();
					}
					else
					{
						SetupNetworkRequest ();
					}

				}

				// Every request built in this class is a NetworkRequest, so the cast yields the
				// stored request.
				var requestAsNetwork = Request as NetworkRequest;

				WebDataController.SharedController.DownloadDataFromUrl (serviceProvider.TwitterUrl, this, requestAsNetwork.Header, requestAsNetwork.Body, onCompleted);

		}
	}

	[Preserve (AllMembers=true)]
	internal partial class TwitterDataUseUsersAsFilterManager : ITwitterDataSource
	{


		/// <summary>
		/// Only the first entry is used as a filter; an empty array lets every tweet through.
		/// </summary>
		string[] filterWord;

		/// <summary>
		/// The merged tweets of all managers in arrival order; read and written without a lock.
		/// </summary>
		List<ITweet> data = new List<ITweet>();

		List<TwitterDataUserManager> timelines = new List<TwitterDataUserManager>();

		public List<ITweet> TimeLine {
			get {
				return data;
			}
		}

		/// <summary>
		/// Same test as the user manager's, but with a fixed threshold of 10 seconds.
		/// </summary>
		public bool CanRefresh {
			get {
				return ((DateTime.Now.TimeOfDay).TotalSeconds - lastRefresh) > 10;
			}
		}

		/// <summary>
		/// Each manager starts loading from its own constructor, before its handlers below are
		/// attached.
		/// </summary>
		public TwitterDataUseUsersAsFilterManager (string [] users, string[] filterWord, int resultsPerPage = 25 )
		{
			this.filterWord = filterWord;
			foreach (string user in users)
			{
				TwitterDataUserManager manager = new TwitterDataUserManager (user, resultsPerPage);
				manager.OnUpdateCompleted += TimelineUpdateCompleted;
				manager.OnUpdateFailed += TimelineUpdateFailed;

				timelines.Add( manager );
			}
		}

		/// <summary>
		/// The sender must be a TwitterDataUserManager; its snapshot is walked, tweets whose Id is
		/// already in data are skipped, and the rest are kept if they contain the first filter
		/// word. Example: the filter "  Rain " becomes "rain", so "Heavy RAIN today" is kept and
		/// "Sunny" is dropped. Each completion raises the completed notification for the whole
		/// merged list.
		/// </summary>
		public void TimelineUpdateCompleted (ITwitterDataSource timeline)
		{
			foreach (Tweet arg in ((TwitterDataUserManager)timeline).TimeLine)
			{
				if (!data.Exists (t=>((Tweet)t).Id == arg.Id))
				{
					if ( filterWord.Length > 0 )
					{
						string filter = filterWord[0].Trim().ToLower();
						if ( arg.text.ToLower().Contains( filter ))
						{
							data.Add(arg);
						}
					}
					else
					{
						data.Add (arg);
					}

				}
			}


			timelines.All (t => t.IsUpdateing == false);

			NotifyUpdates (false, null, null);
		}

		/// <summary>
		/// One manager's failure is passed straight on, even while the others are still loading.
		/// </summary>
		public void TimelineUpdateFailed (ITwitterDataSource timeline, object exceptionObject, IDataRequest request)
		{
			NotifyUpdates (true, exceptionObject, request);
		}

		/// <summary>
		/// Routes to this class's failure or completed notification.
		/// </summary>
		public void NotifyUpdates (bool updateFailed, object exceptionObject, IDataRequest request)
		{

			if (updateFailed) {
				DoNotifyUpdateFailed (exceptionObject, request);
			} else {
				DoNotifyUpdates ();
			}
		}

		public event DidUpdateEventHandler OnUpdateCompleted;

		public event DidUpdateFailedEventHandler OnUpdateFailed;


		/// <summary>
		/// Clears the merged list first, so tweets come back only through later completions.
		/// </summary>
		public void RefreshData ()
		{
			data.Clear ();
			foreach (TwitterDataUserManager manager in timelines)
			{
				manager.RefreshData ();
			}
		}

		/// <summary>
		/// Forwards to every manager; each manager's own isupdating check ignores the call while it
		/// is loading.
		/// </summary>
		public void Update (bool forceUpdate = false)
		{
			foreach (var timeline in timelines)
			{
				timeline.Update (forceUpdate);
			}
		}
	}

}
