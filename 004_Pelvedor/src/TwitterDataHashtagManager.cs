/*
 * Runs a Twitter search for one hashtag and turns the JSON replies into a merged list of tweets.
 * The data-contract classes give the shape of a search reply: a list of statuses with their users,
 * plus search metadata that points to the next page. TwitterDataHashtagManager.Update gets a
 * TwitterServiceProvider, builds either a direct or an OAuth-signed request from it, and hooks the
 * request's completion to Parse. Parse reads the downloaded file, follows next_results pages on a
 * background task, queues profile images and raises OnUpdateCompleted. The hashlist field is
 * shared between the first parse and the paging task, which writes to it under hashlistlock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Runtime.Serialization.Json;

using Foundation;
using UIKit;



namespace Pelvedor
{
    /// <summary>
    /// Maps a Twitter user object: each DataMember name is the JSON key that fills the property,
    /// and Preserve keeps members the Xamarin linker would otherwise strip because only reflection
    /// reaches them.
    /// </summary>
    [Serializable]
    [DataContract]
    [Preserve(AllMembers = true)]
    class User
    {



        [DataMember(Name = "protected")]
        [Preserve]
        public bool Protected { get; set; }
        [DataMember(Name = "listed_count")]
        [Preserve]
        public long NumberOfTimesListed { get; set; }
        [DataMember(Name = "lang")]
        [Preserve]
        public string LanguageCode { get; set; }
        [DataMember(Name = "statuses_count")]
        [Preserve]
        public long NumberOfTweets { get; set; }
        [DataMember(Name = "name")]
        [Preserve]
        public string Name { get; set; }
        [DataMember(Name = "id_str")]
        [Preserve]
        public string Id { get; set; }
        [DataMember(Name = "description")]
        [Preserve]
        public string Description { get; set; }
        [DataMember(Name = "entities")]
        [Preserve]
        public UserEntity Entities { get; set; }
        [DataMember(Name = "location")]
        [Preserve]
        public string Location { get; set; }
        [DataMember(Name = "verified")]
        [Preserve]
        public bool Verified { get; set; }
        [DataMember(Name = "followers_count")]
        [Preserve]
        public long NumberOfFollowers { get; set; }
        [DataMember(Name = "profile_image_url")]
        [Preserve]
        public String ProfileImageUrl { get; set; }
        [DataMember(Name = "profile_image_url_https")]
        [Preserve]
        public string SecureProfileImageUrl { get; set; }
        [DataMember(Name = "profile_banner_url")]
        [Preserve]
        public string ProfileBannerURL { get; set; }
        [DataMember(Name = "timezone")]
        [Preserve]
        public string TimeZone { get; set; }
        [DataMember(Name = "friends_count")]
        [Preserve]
        public string NumberOfFollowing { get; set; }
        [DataMember(Name = "favourites_count")]
        [Preserve]
        public string NumberOfFavourites { get; set; }
        [DataMember(Name = "screen_name")]
        [Preserve]
        public string ScreenName { get; set; }
        [Preserve]
        public User()
        {
        }

        /// <summary>
        /// Lowercase read-only aliases hand back the data-contract values under the JSON key
        /// spellings; they carry no DataMember, so a data-contract serializer neither reads nor
        /// writes them.
        /// </summary>
        public string name { get { return Name; } }

        public string screen_name { get { return ScreenName; } }

        public string profile_image_url_https { get { return SecureProfileImageUrl; } }

        /// <summary>
        /// The member id of the author where the tweet comes from one of the app's members; null
        /// for others.
        /// </summary>
        public string mid { get; set; }

        /// <summary>
        /// The id of the account (a Facebook page's id for the page's header).
        /// </summary>
        public string id { get; set; }

        public string first_name { get; set; }

        /// <summary>
        /// The addresses of the account's picture and cover image.
        /// </summary>
        public string picture_url { get; set; }

        public string cover_url { get; set; }

        /// <summary>
        /// The size and place of the account's picture in a header that shows it.
        /// </summary>
        public System.Drawing.AMSize Size { get; set; }

        /// <summary>
        /// Paired with Size to place the picture inside a header.
        /// </summary>
        public System.Drawing.AMPoint Point { get; set; }
    }


    /// <summary>
    /// Maps a tweet's place object from its JSON keys; only the naming and country fields are kept.
    /// </summary>
    [Serializable]
    [DataContract]
    [Preserve(AllMembers = true)]
    class Place
    {

        [DataMember(Name = "name")]
        [Preserve]
        public string Name { get; set; }
        [DataMember(Name = "full_name")]
        [Preserve]
        public string FullName { get; set; }
        [DataMember(Name = "country")]
        [Preserve]
        public string Country { get; set; }
        [DataMember(Name = "country_code")]
        [Preserve]
        public string CountryCode { get; set; }
        [DataMember(Name = "place_type")]
        [Preserve]
        public string PlaceType { get; set; }
        [Preserve]
        public Place()
        {
        }

    }

    /// <summary>
    /// Properties are spelled exactly as the JSON keys, since no DataMember attribute renames them.
    /// </summary>
    [Preserve(AllMembers = true)]
    class RetweetedStatus
    {
        public string created_at { get; set; }
        public Int64 id { get; set; }
        public string id_str { get; set; }
        public string text { get; set; }
        public string source { get; set; }
        public bool truncated { get; set; }
        public string in_reply_to_status_id_str { get; set; }
        public string in_reply_to_user_id_str { get; set; }
        public string in_reply_to_screen_name { get; set; }


        public User user { get; set; }
        public long retweet_count { get; set; }
        public RetweetedEntities entities { get; set; }
        public bool retweeted { get; set; }

        public TweetExtendedEntities extended_entities { get; set; }
    }

    /// <summary>
    /// Holds the search_metadata block of a reply; Parse uses next_results to decide whether more
    /// pages exist.
    /// </summary>
    [Serializable]
    [DataContract]
    [Preserve(AllMembers = true)]
    class SearchMetadata
    {
        public double completed_in { get; set; }
        public long max_id { get; set; }
        public string max_id_str { get; set; }
        /// <summary>
        /// A query string relative to the search address, appended to "/1.1/search/tweets.json" to
        /// fetch the following page; null or empty means the last page.
        /// </summary>
        public string next_results { get; set; }
        public string query { get; set; }
        public string refresh_url { get; set; }
        public long count { get; set; }
        public long since_id { get; set; }
        public string since_id_str { get; set; }

    }
    /// <summary>
    /// Root of a search reply: the "statuses" array becomes Results, which Parse extends page by
    /// page.
    /// </summary>
    [Serializable]
    [DataContract]
    [Preserve(AllMembers = true)]
    class TwitterHashObject
    {

        [DataMember(Name = "statuses")]
        [Preserve]
        public List<Tweet> Results { get; set; }

        public SearchMetadata search_metadata { get; set; }

        [Preserve]
        public TwitterHashObject()
        {
        }
    }

    /// <summary>
    /// Fetches tweets for a hashtag, merges all pages into hashlist and reports the outcome through
    /// OnUpdateCompleted or OnUpdateFailed; passes itself to DataDownloadQueue as the listener for
    /// profile images.
    /// </summary>
    [Preserve(AllMembers = true)]
    class TwitterDataHashtagManager : IUrlDataUpdated<string>, ITwitterDataSource
    {

        /// <summary>
        /// Replaced by each Parse, then grown by the paging task; readers may see it while pages
        /// are still being appended.
        /// </summary>
        private TwitterHashObject hashlist;
        private object hashlistlock = new object();
        /// <summary>
        /// Set to true once a request starts; while it is true, Update returns at once.
        /// </summary>
        private bool isupdating;

        internal TwitterHashObject Hashlist
        {
            get { return hashlist; }
        }

        /// <summary>
        /// resultsPerPage defaults to 40; a value of 0 is turned into 20 only when the direct URL
        /// is built.
        /// </summary>
        internal TwitterDataHashtagManager(string hashtag, int resultsPerPage = 40)
        {
            SearchPhrase = hashtag;
            ResultsPerPage = resultsPerPage;
        }

        internal string SearchPhrase { get; private set; }

        internal int ResultsPerPage { get; private set; }

        internal IDataRequest Request { get; private set; }

        public event DidUpdateEventHandler OnUpdateCompleted;

        public event DidUpdateFailedEventHandler OnUpdateFailed;

        /// <summary>
        /// Chooses how Request is built from the provider's state: no provider means an unsigned
        /// direct request, a ready provider means a signed request, and a provider that needs login
        /// opens a login page first.
        /// </summary>
        private void ProviderCallback(TwitterServiceProvider provider)
        {

            if (provider == null)
            {
                // We didn't get a response from the TwitterServiceProvider class
                // so we will instantiate our own Reader instead
                SetupUserAuthorizedNetworkRequest();
            }
            else
            {
                // Network Request object was instantiated already so we attempt
                // to use it based on our UserConnection.ServiceProvider status
                switch (provider.Result)
                {
                    // default falls through to the success cases, so any result not listed here is
                    // handled as ready to sign.
                    default:
                    case RequestResult.Success:
                    case RequestResult.AlreadyAuthorized:

                        // Our provider is ready to rumble so we pass it straight
                        // into our SetupExternalRequest method
                        SetupExternalRequest(provider);

                        break;

                    case RequestResult.NeedsAuthorization:

                        // Runs after the login page finishes: if OAuth tokens can be read from the
                        // returned data, a signed request is built, otherwise it falls back to the
                        // direct request.
                        Action<string, string> onCompleted = delegate(string data,
                            string filePath)
                        {
                            TwitterJsonConversion convert =
                                new TwitterJsonConversion(data);

                            if (convert.TryMakingOauthFromData())
                                SetupExternalRequest(provider);
                            else
                                SetupUserAuthorizedNetworkRequest();
                        };

                        // Only opens the login page; Request is set later in onCompleted, so on
                        // return Request still holds its earlier value.
                        GenericWebViewController.Open(provider.OAuthUrl,
                            "Login to Twitter", MyVeryOwnServer.Instance,
                            null, onCompleted,true);

                        break;
                }
            }
        }

        /// <summary>
        /// Builds the unsigned search URL; for SearchPhrase "#cats" and ResultsPerPage 40 the
        /// result is TwitterUrl +
        /// "/1.1/search/tweets.json?q=%23cats&amp;count=40&amp;result_type=recent&amp;include_entities=true".
        /// </summary>
        private void SetupUserAuthorizedNetworkRequest()
        {
		              string url = LaunchHelper.TwitterUrl + "/1.1/search/tweets.json?q=" 
			+ Uri.EscapeDataString(SearchPhrase);
            url += "&count=" + (ResultsPerPage == 0 ? 20 : ResultsPerPage);
            url += "&result_type=recent";
            url += "&include_entities=true";

            Request = new NetworkDataRequest(url);
			
        }

        /// <summary>
        /// Builds a signed request; the page size comes from the provider, not from this manager's
        /// ResultsPerPage, and 0 again becomes 20.
        /// </summary>
        private void SetupExternalRequest(TwitterServiceProvider serviceProvider)
        {
            long count = serviceProvider.ResultsPerPage;

			// The path has no "/1.1" prefix; OAuthMan composes the full address, which Request
			// then uses through compositeURLString.
			string twitterReqString = "/search/tweets.json?q="+
				Uri.EscapeDataString(SearchPhrase);
			twitterReqString +=  "&count=" + (count == 0 ? 20 : count) + "&include_entities=1&result_type=recent";

 			OAuthMan wService = new OAuthMan (serviceProvider.OAuth, 
				twitterReqString);

            NetworkUtilities.OpenExternalConnectionWith(wService, false);

            Request = new NetworkDataRequest(wService.compositeURLString);
        }
        /// <summary>
        /// Forces Update to get a new provider and build a new request even when one exists.
        /// </summary>
        [Preserve]
        /// <summary>
        /// Searches anew.
        /// </summary>
        public void RefreshData()
        {
            Update(true);
        }

        /// <summary>
        /// Without forceUpdate and with a Request already built, it only logs the URL; otherwise
        /// the request is created and started inside the provider callback, which may run after
        /// Update returns.
        /// </summary>
        public void Update(bool forceUpdate = false)
        {
            // make sure we aren't already updating
            if (isupdating)
                return;

            if (Request == null || forceUpdate)
            {
                Action<TwitterServiceProvider> onCompleted = delegate(
                    TwitterServiceProvider provider)
                {
                    ProviderCallback(provider);

                    if (Request == null)
                        Console.WriteLine("cannot find request");

                    UIManager.SpinningConnectionActivitySwitch(
                        UIManager.SpinningState.On);

                    // Set only inside the callback, so a second Update made before the callback
                    // runs is not blocked.
                    isupdating = true;

                    // The handler is attached to the Request just built; it parses the downloaded
                    // file on success and reports any failure through OnUpdateFailed together with
                    // that request.
                    Request.DataExtractingCompletedEvent +=
                      new DataExtractingCompleteEventHandler(
                        delegate(object sender, NSError error)
                        {
                            if (error == null)
                            {
                                // Completion is raised only if Parse returned without throwing; an
                                // exception from Parse becomes a failure event instead.
                                bool flag = false;
                                try
                                {
                                    Parse(Request.Filepath);
                                    flag = true;
                                }
                                catch (Exception ex)
                                {
                                    CallDidUpdateFailed(ex, Request);
                                }
                                if (flag)
                                {
                                    // On the paging path Parse raises completion itself
                                    // as well, so listeners can see it twice.
                                    CallDidUpdateCompleted(new NSError());
                                }
                            }
                            else
                            {
                                // A network error arrives as an NSError, so its
                                // LocalizedDescription is wrapped in an Exception for listeners.
                                CallDidUpdateFailed(
                                    new Exception(error.LocalizedDescription), Request);
                            }
                        }
                    );

                    Request.Refresh();
                };

                // The provider is created only for its callback, which runs ProviderCallback and
                // then starts the request.
                new TwitterServiceProvider(onCompleted);
            }

            // The catch turns any failure in reaching the URL into a logged message, including the
            // case where Request is still null because the provider callback has not run yet.
            try
            {
                Console.WriteLine("Started: {0}",
                    Request.OriginalNetworkRequest.Url.ToString());
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// input is the path of the file the request downloaded; its whole text is converted and
        /// becomes the new hashlist before any paging.
        /// </summary>
        [Preserve]
        private void Parse(string input)
        {
            // Performs a blocking GET with default credentials and the headers NetworkUtilities
            // gives for that URL, returning the body text, or null after logging if anything
            // throws.
            Func<string, bool, string> func = (string url, bool countdata) =>
            {
                try
                {
                    WebRequest webRequest = WebRequest.Create(url);
                    webRequest.Credentials = CredentialCache.DefaultCredentials;
                    webRequest.Headers.Add(NetworkUtilities.HeadersFor(url));
                    using (
                        StreamReader streamReader =
                            new StreamReader(
                                webRequest.GetResponse().GetResponseStream()))
                    {
                        return streamReader.ReadToEnd();
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message + "--" + ex.StackTrace);
                }

                return null;
            };

            string data = string.Empty;
            using (StreamReader streamReader = new StreamReader(input))
            {
                data = streamReader.ReadToEnd();
                streamReader.Close();
            }

            TwitterJsonConversion twitterJsonConversion =
                new TwitterJsonConversion(data);

            hashlist = twitterJsonConversion.GetHashTagsFromData();

            // next_results is a query string relative to the search address; when it is null or empty
            // there are no further pages, so avatars are queued and completion is raised
            // synchronously on this thread.
            if (hashlist.search_metadata.next_results != "" &&
                hashlist.search_metadata.next_results != null)
            {
                // Paging runs on a background task, so Parse returns before the later pages are
                // merged.
                Task.Factory.StartNew(() =>
                {
                    string text = string.Empty;
                    // Stops when a fetch returns null or the latest metadata has no next_results;
                    // if the conversion throws while text is non-null, the metadata is unchanged
                    // and the same page is asked for again.
                    do
                    {
                        try
                        {
                            // The URL is rebuilt from hashlist.search_metadata each pass; each
                            // page's metadata replaces it, so the next pass asks for the page after.
                            text = func.Invoke(LaunchHelper.TwitterUrl + "/1.1/search/tweets.json" +
											   hashlist.search_metadata
															.next_results, true);

                            twitterJsonConversion =
                                new TwitterJsonConversion(text);

                            // Appends the page's tweets and moves the metadata forward under the
                            // lock; after a first page of 40 and a second of 40, Results holds 80.
                            lock (hashlistlock)
                            {
                                var page = twitterJsonConversion.GetHashTagsFromData();
                                hashlist.Results.AddRange(page.Results);
                                hashlist.search_metadata = page.search_metadata;
                            }
                        }
                        catch (Exception ex)
                        {
                            Debug.WriteLine(ex.Message + "--" + ex.StackTrace);
                        }
                    }
                    while (text != null && !string.IsNullOrEmpty(hashlist.search_metadata.next_results));


					// After the last page, queues every non-empty profile image URL with this
					// manager as listener, then raises completion on the background thread.
					Action<string> action = delegate(string obj)
                    {
                        foreach (Tweet current in hashlist.Results)
                        {
                            if (current.user.ProfileImageUrl != null &&
							    current.user.ProfileImageUrl.Length > 0)
                            {
                                DataDownloadQueue.Enqueue(
                                    current.user.ProfileImageUrl, this);
                            }
                        }
                        this.CallDidUpdateCompleted(new NSError());
                    };
                    action("");
                }
                );
                return;
            }

            // Single-page path: does the same queueing and completion on the caller's thread, and
            // also logs each image URL.
            Action<string> action2 = delegate(string agp)
            {
                foreach (Tweet current in hashlist.Results)
                {
                    Console.WriteLine(current.user.ProfileImageUrl);
                    if (current.user.ProfileImageUrl != null &&
						current.user.ProfileImageUrl.Length > 0)
                    {
                        DataDownloadQueue.Enqueue(
                            current.user.ProfileImageUrl, this);
                    }
                }
                this.CallDidUpdateCompleted(new NSError());

            };
            action2("");
        }

        /// <summary>
        /// Listener callback for queued downloads; the id is accepted and nothing is done with it.
        /// </summary>
        public void UrlDataUpdated(string id)
        {
        }

        public bool CanRefresh { get; }

        /// <summary>
        /// Raises OnUpdateFailed only when it has subscribers, passing the error object and the
        /// request it came from.
        /// </summary>
        private void CallDidUpdateFailed(object ex, IDataRequest request)
        {
            if (this.OnUpdateFailed != null)
            {
                this.OnUpdateFailed(this, ex, request);
            }
        }

        /// <summary>
        /// The argument is not passed on; listeners receive only this manager.
        /// </summary>
        private void CallDidUpdateCompleted(object ex)
        {
            if (this.OnUpdateCompleted != null)
            {
                this.OnUpdateCompleted(this);
            }
        }
    }
}
