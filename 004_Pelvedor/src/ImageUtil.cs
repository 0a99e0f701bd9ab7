using System;
using System.Collections.Generic;
using System.Globalization;
using UIKit;

namespace Pelvedor
{
    /// <summary>
    /// Image URLs and the images already loaded for them.
    /// </summary>
    static class ImageUtil
    {
        static readonly Dictionary<string, UIImage> loaded = new Dictionary<string, UIImage>();

        /// <summary>
        /// The image shown while an image is loading or when it cannot be had: the app's Default.png.
        /// </summary>
        internal const string DEFAULT_IMAGE_URL = "Default.png";

        /// <summary>
        /// The URL with the wanted size as query parameters, e.g. "a.jpg" with 100 by 50 gives
        /// "a.jpg?width=100&amp;height=50". Null or empty stays as it is.
        /// </summary>
        internal static string GetSizeThumbURL(string url, double width, double height)
        {
            if (string.IsNullOrEmpty(url))
                return url;
            return url + (url.Contains("?") ? "&" : "?") + "width=" + Math.Round(width).ToString(CultureInfo.InvariantCulture) + "&height=" + Math.Round(height).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The image already loaded for the URL, or null; nothing is loaded here.
        /// </summary>
        internal static UIImage GetThumb(string url)
        {
            if (string.IsNullOrEmpty(url))
                return null;
            lock (loaded)
            {
                UIImage image;
                return loaded.TryGetValue(url, out image) ? image : null;
            }
        }

        /// <summary>
        /// The image loaded for the URL, else the file at that path, which is kept for next time;
        /// null when neither is there.
        /// </summary>
        internal static UIImage GetCacheOrDefaultImage(string url)
        {
            var image = GetThumb(url);
            if (image != null || string.IsNullOrEmpty(url) || !System.IO.File.Exists(url))
                return image;
            image = UIImage.FromFile(url);
            if (image != null)
            {
                lock (loaded)
                    loaded[url] = image;
            }
            return image;
        }
    }
}
