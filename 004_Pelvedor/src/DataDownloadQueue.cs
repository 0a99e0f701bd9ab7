using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace Pelvedor
{
    /// <summary>
    /// Downloads files (e.g. avatars) one after another on a worker and tells the one that asked
    /// when each is stored.
    /// </summary>
    internal static class DataDownloadQueue
    {
        static readonly object sync = new object();
        static Task last = Task.FromResult(0);

        /// <summary>
        /// The file a downloaded address is stored in.
        /// </summary>
        static string PathFor(string url)
        {
            using (var sha = SHA1.Create())
            {
                var name = BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(url))).Replace("-", "");
                return Path.Combine(Path.GetTempPath(), "Pelvedor", "downloads", name);
            }
        }

        internal static void Enqueue(string url, IUrlDataUpdated<string> listener)
        {
            lock (sync)
            {
                last = last.ContinueWith(_ =>
                {
                    try
                    {
                        string path = PathFor(url);
                        if (!File.Exists(path))
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(path));
                            using (var client = new WebClient())
                            {
                                client.DownloadFile(url, path);
                            }
                        }
                        listener.UrlDataUpdated(url);
                    }
                    catch (Exception ex)
                    {
                        Log.Debug("Download of {0} failed: {1}", url, ex.Message);
                    }
                });
            }
        }
    }
}
