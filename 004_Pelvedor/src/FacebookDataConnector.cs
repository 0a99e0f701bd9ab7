/*
 * Registers a live data connector under "Facebook" that builds a data source for the wall posts of
 * the app's configured page. It also provides static helpers to share text, and a lazily created
 * shared instance. Each connector has a file cache in the documents folder, whose expiry depends
 * on the data-caching setting.
 */
using System;

using Foundation;
using UIKit;

namespace Pelvedor
{
    [Preserve(AllMembers = true)]
    [DataConnector("Facebook", DALConnectorType.Live, "facebook")]
    class FacebookDataConnector : DataConnector<IDataSource>
    {
        #region Static methods.
        static FacebookDataConnector instance;

        /// <summary>
        /// Runs the code at once when it is not null; a null action does nothing.
        /// </summary>
        public static void ExecuteWithPermission(Action code, UIViewController parent = null)
        {
            if (code != null)
            {
                code();
            }
        }

        public static void ShareString(UIView viewToAdd, string text, UIViewController parent = null, string linkUrl = null, string iconUrl = null)
        {
            // The completion callback is empty, so the share result is ignored.
            ExecuteWithPermission(() => Access.ShareString(viewToAdd, text, parent, linkUrl, iconUrl, (user, status) => {
            }), parent);
        }
        #endregion

        public static FacebookDataConnector Instance
        {
            get { return instance ?? (instance = new FacebookDataConnector()); }
        }

        public static FacebookAccess Access { get { return FacebookAccess.Default; } }

        FacebookAccess access;
        public UrlCache<string, string> cache;

        public FacebookDataConnector()
            : base(ConnectorReliability.None)
        {
            // With Facebook caching on, files expire after the configured number of days; with it
            // off, the expiry is zero.
            cache = new UrlCache<string, string>(CoreServices.IO.SearchPathDirectory.DocumentDirectory, DataCaching.CacheFacebookData ? TimeSpan.FromDays(DataTitanium.CachedFilesExpireInDays) : TimeSpan.Zero, null, d => d);
        }

        /// <summary>
        /// The posts on the wall of the app's Facebook page (setting ASAFBIID), newest first, read
        /// from the Graph's answer with the kept token.
        /// </summary>
        protected override IDataSource MakeDataSource(ApplicationItem properties)
        {
            var source = new FacebookDataSource<System.Collections.Generic.List<FacebookModel.WallMessage>>();
            // The request URL is the Graph base, then the page id from settings, then "/feed".
            source.SetNewRequest(Dataconnectors.Facebook.FacebookSetup.CreateFacebookRequest(Dataconnectors.Facebook.FacebookSetup.GraphUrl + ConfigManager.GetValueForKey("ASAFBIID") + "/feed"));
            // Only the "data" array is read. If that key is missing, the indexer returns null and
            // the ToObject call fails.
            source.ParseHandler = (json, onError) => Newtonsoft.Json.Linq.JObject.Parse(json)["data"].ToObject<System.Collections.Generic.List<FacebookModel.WallMessage>>();
            return source;
        }
    }
}
