using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;

using UIKit;

namespace Pelvedor
{
    /// <summary>
    /// Loads images by address once and keeps them: GetImage answers at once from the cache, or
    /// loads in the background and calls back when done.
    /// </summary>
    internal class CachedImageRequester
    {
        internal static readonly CachedImageRequester Default = new CachedImageRequester();

        readonly ConcurrentDictionary<string, UIImage> images = new ConcurrentDictionary<string, UIImage>();

        /// <summary>
        /// Gives the image to the callback. Returns true when it is being loaded in the background
        /// (the callback follows later), false when it came from the cache (the callback has run).
        /// </summary>
        internal bool GetImage(Uri uri, Action<UIImage, Uri> callback)
        {
            UIImage image;
            if (images.TryGetValue(uri.AbsoluteUri, out image))
            {
                callback(image, uri);
                return false;
            }
            Task.Run(() =>
            {
                var loaded = ImageLoader.DefaultRequestImage(uri, this);
                if (loaded != null)
                    images[uri.AbsoluteUri] = loaded;
                callback(loaded, uri);
            });
            return true;
        }
    }
}
