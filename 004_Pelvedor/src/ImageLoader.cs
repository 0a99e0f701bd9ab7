using System;
using System.IO;
using System.Net;

using UIKit;

namespace Pelvedor
{
    /// <summary>
    /// Loads images by address: local files directly, remote ones through a download into the
    /// temporary folder. A failed load gives null.
    /// </summary>
    internal static class ImageLoader
    {
        internal static UIImage DefaultRequestImage(Uri uri, object requester = null)
        {
            try
            {
                if (uri.IsFile)
                    return UIImage.FromFile(uri.LocalPath);
                var file = Path.Combine(Path.GetTempPath(), "Pelvedor", "images", Uri.EscapeDataString(uri.AbsoluteUri));
                if (!File.Exists(file))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    using (var client = new WebClient())
                        client.DownloadFile(uri, file);
                }
                return UIImage.FromFile(file);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Image {0} not loaded: {1}", uri, ex.Message);
                return null;
            }
        }
    }
}
