using System;
using Foundation;
using UIKit;

namespace Pelvedor
{
    /// <summary>
    /// Opens other apps of the device: each by its own URL scheme, or a link with a fallback
    /// when no app opens it.
    /// </summary>
    static class IOSApplicationOpen
    {
        public static void OpenFacebook() { IOSOpenUrl.Open("fb://"); }
        public static void OpenReports() { IOSOpenUrl.Open("preport://"); }
        public static void OpenLinkedIn() { IOSOpenUrl.Open("linkedin://"); }
        public static void OpenDownload() { IOSOpenUrl.Open("itms-apps://itunes.apple.com"); }
        public static void OpenYoutube() { IOSOpenUrl.Open("youtube://"); }
        public static void OpenTwitter() { IOSOpenUrl.Open("twitter://"); }
        public static void OpenShare() { IOSOpenUrl.Open("sharethis://"); }
        public static void OpenMails() { IOSOpenUrl.Open("mailto:"); }
        public static void OpenBinding() { IOSOpenUrl.Open("binding://"); }
        public static void OpenWhatsApp() { IOSOpenUrl.Open("whatsapp://"); }

        /// <summary>
        /// Opens the link; when no app opens it, the fallback runs instead.
        /// </summary>
        public static void OpenUri(string uri, Action fallback)
        {
            var url = string.IsNullOrEmpty(uri) ? null : NSUrl.FromString(uri);
            if (url != null && UIApplication.SharedApplication.CanOpenUrl(url) && UIApplication.SharedApplication.OpenUrl(url))
                return;
            fallback?.Invoke();
        }

        /// <summary>
        /// Opens the app link (e.g. "twitter://user?screen_name=x"); when no app opens it, the
        /// fallback runs instead.
        /// </summary>
        public static void OpenApp(string input, Action fallback)
        {
            OpenUri(input, fallback);
        }
    }
}
