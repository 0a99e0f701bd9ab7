/*
 * Builds Instagram photo data sources and fetches user-search, user-feed and hashtag-feed results
 * for the connector registered as "Foto2". Requests go through two UrlCache instances whose
 * Download delegate turns each endpoint into a request through InstagramSetup.CreateRequest and
 * reads the reply as UTF-8 text. Cached replies are parsed with Json.NET into root objects and
 * handed to the caller's onResult, or failures to onError. The list methods start one request per
 * user or hashtag with Parallel.ForEach, merge the photos under a lock and report them once every
 * item has delivered, or return a cache's contents at once when it already holds entries.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Pelvedor.Services;
using Foundation;
using Pelvedor.Dataconnectors.Instagram;
using Newtonsoft.Json.Linq;
using Pelvedor;
using System.Linq;


namespace Pelvedor
{
	[Preserve (AllMembers = true)]
	[DataConnector ("FotoInstagramDataSource", 4, "Instagram")]
	[DataConnector ("Foto2", 4)]
	internal class InstagramDataConnector: DataConnector<IDataSource>, INetworkRequest
	{
		public static InstagramDataConnector Instance {
			get{ 
				// The direct cast throws if the instance registered as "Foto2" is of another type.
				return (InstagramDataConnector)DataConnector.GetInstance ("Foto2");
			}
		}

		Pelvedor.Dataconnectors.Instagram.InstagramAccess access;
		public static Pelvedor.Dataconnectors.Instagram.InstagramAccess Access {
			get{ 
				return Instance.access;
			}
		}

		/// <summary>
		/// User searches and user feeds share cache, while hashtag feeds use hashTagCache, so each
		/// list method's shortcut sees only its own kind of reply.
		/// </summary>
		public UrlCache<string,string> cache; 
		public UrlCache<string, string> hashTagCache;
		public string InstagramBaseFeed {
			get; private set;
		}
		private string InstagramUserToFind { 
			set{ 
				InstagramBaseFeed = "https://api.instagram.com/v1/users/USER_ID/media/recent/?access_token={0}";
			}
		}
		public string UserSearchEndPoint{ 
			get; private set;
		}
		public string UserRecentMediaFeedEndPoint {
			get; private set;
		}
		public string UserGivesLikeEndPoint { 
			get; private set;
		}
		public string HashTagEndPoint { 
			get; private set;
		}
		/// <summary>
		/// Adapts a delegate to IUrlDataUpdated, passing the updated id straight to it.
		/// </summary>
		internal class InstagramParser : IUrlDataUpdated<string>
		{
			/// <summary>
			/// Instagram parser method. Notification to handle the response.
			/// </summary>
			internal delegate void InstagramParserMethod (string input);
			InstagramParserMethod parseMethod;

			public InstagramParser (InstagramParserMethod parseMethod)
			{
				this.parseMethod = parseMethod;
			}

			public void UrlDataUpdated (string id)
			{
				parseMethod (id);

			}
		}
		public InstagramDataConnector()
		{
			access = new Pelvedor.Dataconnectors.Instagram.InstagramAccess ();
			cache = new UrlCache<string, string> ();
			hashTagCache = new UrlCache<string, string> ();
			// The endpoints name the API's own address; the setting's API gets the calls.
			cache.Download = hashTagCache.Download = endpoint => {
				using (var client = new System.Net.WebClient ()) {
					client.Encoding = System.Text.Encoding.UTF8;
					return client.DownloadString (InstagramSetup.CreateRequest (endpoint).Url);
				}
			};
		}

		/// <summary>
		/// The item's photos, newest first: those of its Hashtag, else those of its InstagramUser
		/// (the signed-in user when it names none).
		/// </summary>
		protected override IDataSource MakeDataSource (ApplicationItem properties)
		{
			var hashtag = properties ["Hashtag"];
			// A null or empty Hashtag picks the user feed; with no InstagramUser and 20 photos per
			// page this is "users/self/media/recent/?count=20" after DefaultApiUrl, while Hashtag
			// "#zon" gives "tags/zon/media/recent?count=20". Only a null InstagramUser becomes
			// "self".
			var feed = string.IsNullOrEmpty (hashtag)
				? string.Format ("{0}users/{1}/media/recent/?count={2}", InstagramSetup.DefaultApiUrl, properties ["InstagramUser"] ?? "self", SettingsManager.AantalFotosPerPage)
				: string.Format ("{0}tags/{1}/media/recent?count={2}", InstagramSetup.DefaultApiUrl, hashtag.TrimStart ('#'), SettingsManager.AantalFotosPerPage);
			var source = new InstagramDataSource<List<FotoProduct>> ();
			source.SetNewRequest (InstagramSetup.CreateRequest (feed));
			source.AccessToken = access;
			// Any exception from JObject.Parse on malformed JSON goes to whoever invokes
			// ParseHandler; onError is not used.
			source.ParseHandler = (json, onError) => InstagramUserSelfRootObject.FromJson (JObject.Parse (json)).Fotos;
			return source;
		}

		public NetworkRequest Request {
			set{
				networkRequest = value;
			}
		}
		bool isUser;
		string lastEndpoint;
		NetworkRequest networkRequest;


		public void searchUsername (string userName,Action<InstagramUserSearchRootObject,string> onResult, Action<object> onError){
			UserSearchEndPoint = "https://api.instagram.com/v1/users/search?q={0}&access_token={1}";
			// An empty name ends here without calling onResult or onError.
			if (String.IsNullOrEmpty (userName)) {
				return;
			}
			isUser = true;
			// The formatted endpoint is also the cache key, so the same name and token reuse one
			// entry.
			string endpoint = string.Format (UserSearchEndPoint, userName.ToString (), access.AccessToken);
			System.Diagnostics.Debug.WriteLine ("searchUsername: " + userName);
			cache.BeginGetData (endpoint, delegate {
				var o = cache [endpoint];
				var result = JObject.Parse (o);
				InstagramUserSearchRootObject resObj = InstagramUserSearchRootObject.FromJson(result);
				onResult(resObj, endpoint);

			}, delegate(Exception ex) {
				onError (ex);
			});
		}

		public void GetUserSelfFeed(string user, Action<InstagramUserSelfRootObject,string> onResult, Action<object> onError){
			isUser = false;
			UserRecentMediaFeedEndPoint = "https://api.instagram.com/v1/users/{0}/media/recent/?count=10&access_token={1}";
			string endpoint = string.Format (UserRecentMediaFeedEndPoint, user, access.AccessToken);
			System.Diagnostics.Debug.WriteLine ("GetUserSelfFeed: " + user);
			cache.BeginGetData(endpoint,delegate {
				var o = cache[endpoint];
				// A missing entry is reported as onResult(null) instead of being parsed.
				if(o != null){
					var result = JObject.Parse(o);
					InstagramUserSelfRootObject resObj = InstagramUserSelfRootObject.FromJson(result);
					onResult(resObj, endpoint);
				} else {
					onResult(null, endpoint);
				}

				},delegate(Exception ex) {
				onError(ex);
			});

		}

		public void GetListUserSelfFeed(List<string> userList, Action<List<FotoProduct>,string> onResult, Action<object> onError){

			System.Diagnostics.Debug.WriteLine ("GetListUserSelfFeed");
			System.Diagnostics.Debug.WriteLine ("GetListUserSelfFeed userlist count:"+userList.Count);

			// Any cached entry means the whole cache is returned and no request is made.
			lock (cache) {
				if (cache.Cache.Count () > 0) {
					onResult (cache.Cache, "");
					return;
				}
			}
			// lets laden
			List<FotoProduct> fotos = new List<FotoProduct> ();
			// The one-element array lets the callbacks share a counter that is incremented under
			// the lock.
			int[] cnt = { 0 };
			// With three users onResult fires when the third batch arrives, with photos in arrival
			// order; an empty list never reaches its total, and a null feed is never counted.
			int total = userList.Count;
			Action<List<FotoProduct>, string> aondere = delegate (List<FotoProduct> liste, string str) {
				lock(cache){
					cnt[0]++;
					fotos.AddRange (liste);
					if (cnt [0] == total) {
						onResult (fotos, "");
					}
				}

			};

			bool foutOpgetreden = false;

			// Once set, items not yet started skip their request; non-Exception errors are wrapped
			// in a plain Exception.
			Action<object> aonfout = delegate(object obj) {
				foutOpgetreden = true;
				//  onError method mag 1 keer worden aangeroepen.
				System.Diagnostics.Debug.WriteLine ("foutOpgetreden: " + obj);
				Exception exc = obj as Exception;
				if (exc != null) {
					onError (exc);
				} else {
					onError (new Exception ());
				}
			};

			// Items run concurrently, which is why aondere locks before counting and merging.
			Parallel.ForEach (userList, (item) => {
				if (!foutOpgetreden) {
					GetUserSelfFeed (item, delegate (InstagramUserSelfRootObject obj, string endpoint) {
						if (obj != null) {
							aondere (obj.Fotos, endpoint);
						}
					}, aonfout);
				}
			});
		}

		public void GetListHashTagFeed(List<string> hashtagList, Action<List<FotoProduct>,string> onResult, Action<object> onError){

			// if cache, return cache.
			System.Diagnostics.Debug.WriteLine ("GetListHashTagFeed");
			System.Diagnostics.Debug.WriteLine ("GetListHashTagFeed hashtagList count:"+hashtagList.Count);

			if (hashTagCache.Cache.Count () > 0) {
				onResult(hashTagCache.Cache, "");
				return;
			}
			// lets load
			List<FotoProduct> fotos = new List<FotoProduct> ();
			int[] cnt = { 0 };
			int total = hashtagList.Count;
			Action<List<FotoProduct>, string> aondere = delegate (List<FotoProduct> liste, string str) {
				lock(hashTagCache){
					cnt[0]++;
					fotos.AddRange (liste);
					if (cnt [0] == total) {
						onResult (fotos, "");
					}
				}
			};

			bool foutOpgetreden = false;

			Action<object> aonfout = delegate(object obj) {
				foutOpgetreden = true;
				//  onError method mag 1 keer worden aangeroepen.

				Exception exc = obj as Exception;
				if (exc != null) {
					onError (exc);
				} else {
					onError (new Exception ());
				}
			};

			Parallel.ForEach (hashtagList, (item) => {
				if(!foutOpgetreden){
					// An empty hashtag returns without a callback, so that item is never counted.
					GetHashTagFeed (item, delegate (InstagramUserSelfRootObject obj, string endpoint) {
						System.Diagnostics.Debug.WriteLine ("GetListHashTagFeed id " + item);
						if (obj != null) {
							aondere (obj.Fotos, endpoint);
						}
					}, aonfout );
				}
			});

		}
		public void GetHashTagFeed(string hashtag, Action<InstagramUserSelfRootObject,string> onResult, Action<object> onError){
			isUser = false;
			HashTagEndPoint = "https://api.instagram.com/v1/tags/{0}/media/recent?access_token={1}&count={2}";

			if (String.IsNullOrEmpty (hashtag)) {
				System.Diagnostics.Debug.WriteLine ("HashTag is empty");
				return;
			}
			// For "zon" with 20 per page this gives
			// ".../tags/zon/media/recent?access_token=<token>&count=20".
			string endpoint = string.Format (HashTagEndPoint, hashtag.ToString (), access.AccessToken, SettingsManager.AantalFotosPerPage);

			System.Diagnostics.Debug.WriteLine ("GetHashTagFeed hashtag:" + hashtag);
			hashTagCache.BeginGetData (endpoint, delegate {
				var o = hashTagCache [endpoint];
				Newtonsoft.Json.Linq.JObject parse = null;
				// A parse failure goes to onError and skips onResult.
				try{
					parse = JObject.Parse (o);

				} catch(Exception parseException) {
					System.Diagnostics.Debug.WriteLine ("InstagramDataConnector error while processing: "+hashtag);
					onError(parseException);
					return;
				}
				InstagramUserSelfRootObject resObj = InstagramUserSelfRootObject.FromJson (parse);
				onResult (resObj, endpoint);
			}, delegate(Exception ex) {
				onError (ex);
			});
		}
	}
}
