using System;
using System.Collections.Generic;

using Foundation;

namespace Pelvedor
{
    /// <summary>
    /// State of the launch in progress: the launch options, the screens built for the pages, the
    /// app's internal id from its settings, and the runtime download address.
    /// </summary>
    internal static class LaunchHelper
    {
        /// <summary>
        /// The address a runtime descriptor is downloaded from when no application is installed.
        /// The setting PELVEDOR_RUNTIME_URL points it elsewhere, e.g. at this machine.
        /// </summary>
        internal const string DefaultRuntimeUrl = "https://www.portal.example/runtime/runtime.json";

        /// <summary>
        /// The portal's web service: data calls, images by id and sign-in are made relative to it.
        /// The setting PELVEDOR_PORTAL_URL points it elsewhere, e.g. at this machine.
        /// </summary>
        internal const string DefaultPortalUrl = "https://www.portal.example/webservice.svc/";

        /// <summary>
        /// The mobile web service (SOAP); the setting PELVEDOR_MOBILE_URL points it elsewhere.
        /// </summary>
        internal const string DefaultMobileServiceUrl = "https://api.mobile-service.example/mobileWebservice.asmx";

        internal static bool _message;

        internal static bool Initializing { get; set; }

        internal static bool MivoRioDesigner { get; set; }

        internal static bool NeedsMirror { get; set; }

        internal static string AppInternalId { get; set; }

        internal static string ScriptMessage { get; set; }

        internal static NSDictionary LaunchOptions { get; set; }

        internal static Dictionary<string, object> Screen { get; set; } = new Dictionary<string, object>();

        internal static string RuntimeUrl
        {
            get { return System.Environment.GetEnvironmentVariable("PELVEDOR_RUNTIME_URL") ?? DefaultRuntimeUrl; }
        }

        internal static string PortalUrl
        {
            get { return System.Environment.GetEnvironmentVariable("PELVEDOR_PORTAL_URL") ?? DefaultPortalUrl; }
        }

        /// <summary>
        /// The OAuth 1 provider (request token, authorisation); the setting PELVEDOR_OAUTH_URL points it elsewhere.
        /// </summary>
        internal const string DefaultOAuthUrl = "https://api.oauth-provider.example/oauth/";

        internal static string OAuthUrl
        {
            get { return System.Environment.GetEnvironmentVariable("PELVEDOR_OAUTH_URL") ?? DefaultOAuthUrl; }
        }

        internal static string MobileServiceUrl
        {
            get { return System.Environment.GetEnvironmentVariable("PELVEDOR_MOBILE_URL") ?? DefaultMobileServiceUrl; }
        }

        /// <summary>
        /// Checks that the application carries its settings and takes its internal id from them.
        /// </summary>
        internal static void AssertSettings(IDictionary<string, string> settings)
        {
            if (settings == null)
                throw new InvalidOperationException("The application has no settings.");
            string internalId;
            if (!settings.TryGetValue("AppInternalId", out internalId) || string.IsNullOrEmpty(internalId))
                throw new InvalidOperationException("The application settings have no AppInternalId.");
            AppInternalId = internalId;
        }

        /// <summary>
        /// The Twitter API's host (app-only token, search, timelines, follows and favourites); the
        /// setting PELVEDOR_TWITTER_URL points it elsewhere, e.g. at this machine.
        /// </summary>
        internal const string DefaultTwitterUrl = "https://api.twitter.com";

        internal static string TwitterUrl
        {
            get { return System.Environment.GetEnvironmentVariable("PELVEDOR_TWITTER_URL") ?? DefaultTwitterUrl; }
        }

        /// <summary>
        /// The Spotify Web API; the setting PELVEDOR_SPOTIFY_URL points it elsewhere.
        /// </summary>
        internal static string SpotifyUrl
        {
            get { return System.Environment.GetEnvironmentVariable("PELVEDOR_SPOTIFY_URL") ?? "https://api.spotify.com/"; }
        }

        /// <summary>
        /// MailChimp's API (3.0) on the data center {0} that an API key names; the setting
        /// PELVEDOR_MAILCHIMP_URL points it elsewhere, e.g. at this machine.
        /// </summary>
        internal const string DefaultMailChimpUrl = "https://{0}.api.mailchimp.com/3.0";

        internal static string MailChimpUrl
        {
            get { return System.Environment.GetEnvironmentVariable("PELVEDOR_MAILCHIMP_URL") ?? DefaultMailChimpUrl; }
        }

        /// <summary>
        /// The backend of the video calls (CallUp); the setting PELVEDOR_CALLUP_URL points it
        /// elsewhere. The code names no address of its own, so it is the portal's.
        /// </summary>
        internal static string CallUpUrl
        {
            get { return System.Environment.GetEnvironmentVariable("PELVEDOR_CALLUP_URL") ?? PortalUrl; }
        }

        /// <summary>
        /// The port of the time server (NetworkTimeProtocol); the setting PELVEDOR_TIMESERVER_PORT
        /// points it elsewhere, else it is the port the code names.
        /// </summary>
        internal static int TimeServerPort(int port)
        {
            int chosen;
            return int.TryParse(System.Environment.GetEnvironmentVariable("PELVEDOR_TIMESERVER_PORT"), out chosen) ? chosen : port;
        }

        /// <summary>
        /// Whether this run is the designer's live preview of the app (the setting PELVEDOR_DESIGNER
        /// is true): the designer's changes are asked for from the mobile web service and shown.
        /// </summary>
        internal static bool DesignerPreview
        {
            get { return string.Equals(System.Environment.GetEnvironmentVariable("PELVEDOR_DESIGNER"), "true", StringComparison.OrdinalIgnoreCase); }
        }

        /// <summary>
        /// The messaging server of the chat; the setting PELVEDOR_MESSAGING_URL points it
        /// elsewhere. The code names no address of its own, so it is the portal's.
        /// </summary>
        internal static string MessagingUrl
        {
            get { return System.Environment.GetEnvironmentVariable("PELVEDOR_MESSAGING_URL") ?? PortalUrl; }
        }
    }
}
