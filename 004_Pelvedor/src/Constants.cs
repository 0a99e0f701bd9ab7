namespace Pelvedor
{
    /// <summary>
    /// Fixed values shared by the runtime.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// The key under which an item holds the rows it passes to its screen.
        /// </summary>
        internal const string PAYLOAD_NAME = "Payload";

        /// <summary>
        /// Length of a control's fade in or fade out.
        /// </summary>
        internal const double fadeAnimationDurationInSeconds = 0.3;

        /// <summary>
        /// The graphics format of the larger devices (ApplicationConfiguration.Format).
        /// </summary>
        internal const string IPHONE_FORMAT4_TYPE = "iphone4";

        /// <summary>
        /// The kind of an item a list makes to show one of its rows.
        /// </summary>
        internal const string DATASET_CONFIG_TYPE = "dataset";

        /// <summary>
        /// Length of a control's pulse, from invisible back to fully visible.
        /// </summary>
        internal const double pulseAnimationDurationInSeconds = 0.5;

        /// <summary>
        /// Ids of the login providers the account service always offers.
        /// </summary>
        internal const string LoginProviderIdEmail = "email";
        internal const string LoginProviderIdFacebook = "facebook";
        internal const string LoginProviderIdTwitter = "twitter";

        /// <summary>
        /// Ids of external login providers an application may add to its own.
        /// </summary>
        internal const string LoginProviderIdGoogle = "google";
        internal const string LoginProviderIdMicrosoft = "microsoft";

        /// <summary>
        /// Keys of the JSON a scanned QR code holds: the address and signature of a code, the video it
        /// is for, the order it is for.
        /// </summary>
        internal const string AddressJsonKey = "address";
        internal const string SignatureJsonKey = "signature";
        internal const string AVideoIdentifierKey = "videoId";
        internal const string OrderNumberJsonKey = "orderNumber";

        /// <summary>
        /// The key under which the device keeps the scanner's history: a JSON array of scans, each
        /// { "ScannedAt": date, "SafeText": text }.
        /// </summary>
        internal const string ScanningHistoryKey = "QRScanner:ScanningHistory";

        /// <summary>
        /// The font of the polaroid photos' captions.
        /// </summary>
        internal const string PELVEDOR_FONT = "HelveticaNeue";

        /// <summary>
        /// The illustration images the polaroid stack shows, one picked at random for each photo.
        /// </summary>
        internal static readonly string[] STRIB_ILLUSTRATION_IMAGES = { "Images/strib_illustration.png" };

        /// <summary>
        /// The address of the messaging server the chat posts to (the setting PELVEDOR_MESSAGING_URL),
        /// without a closing slash.
        /// </summary>
        internal static string MessagingServer
        {
            get { return LaunchHelper.MessagingUrl.TrimEnd('/'); }
        }

        /// <summary>
        /// The separator between a chat message's date and its text.
        /// </summary>
        internal const string UTF8Dashes = " \u2014 ";
    
        /// <summary>
        /// Whether the app runs against the production services (PELVEDOR_PRODUCTION=1), else
        /// against their test (exploitation) services.
        /// </summary>
        internal static bool ProductionEnvironment { get { return System.Environment.GetEnvironmentVariable("PELVEDOR_PRODUCTION") == "1"; } }

        /// <summary>
        /// The names of the app and of its store, as the installed app gives them.
        /// </summary>
        internal static string AppName { get { return Services.ContextService.Context.GetApplicationOrNull()?.Name ?? string.Empty; } }
        internal static string StoreName { get { return AppName; } }

        /// <summary>
        /// The address of the product's server that the payment services return to.
        /// </summary>
        internal static string AgendaServer { get { return LaunchHelper.PortalUrl.TrimEnd('/'); } }
}
}
