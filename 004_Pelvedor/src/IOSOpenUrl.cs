using Foundation;
using UIKit;

namespace Pelvedor
{
    /// <summary>
    /// Opens a link in the app of the device that handles it.
    /// </summary>
    static class IOSOpenUrl
    {
        /// <summary>
        /// False when the text is no link or no app opens it.
        /// </summary>
        public static bool Open(string url)
        {
            var link = string.IsNullOrEmpty(url) ? null : NSUrl.FromString(url);
            if (link == null)
                return false;
            return UIApplication.SharedApplication.OpenUrl(link);
        }
    }
}
