/*
 * Keeps the local folder layout of a downloaded application and exposes DataAvailable and
 * DataError events for file downloads. It also serves as an IUrlDataUpdated<string> receiver.
 * AssetType, AssetHtmlFolder and ApplicationBaseDir have private setters and stay null until
 * StartLoadingApplication sets them, so it has to run before they are read. That method marks the
 * assets as a plain folder and makes sure the application's folder exists.
 */
using System;
using Foundation;

using System.Collections.Generic;

using ICSharpCode.SharpZipLib.Zip;
using CoreFoundation;

using Newtonsoft.Json;

namespace Pelvedor
{
    class FileDownloader : IUrlDataUpdated<string>
    {
        private UrlCache<string, byte[]> cache;
        private Dictionary<string, string> downloads;
        private static readonly string MARKER;
        private string ArchiveFolder;
        private static string unzipping;
        /// <summary>
        /// Only the class itself can replace the cache, and callers read it through this property.
        /// </summary>
        public UrlCache<string, byte[]> Cache { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]private set; [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]get; }
        public event EventHandler DataAvailable;

        public event EventHandler DataError;

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public FileDownloader()
        {
        }

        /// <summary>
        /// What the application's assets are stored as, the folder of its html below the base
        /// folder, and the base folder itself; set by StartLoadingApplication.
        /// </summary>
        internal string AssetType { get; private set; }

        internal string AssetHtmlFolder { get; private set; }

        internal string ApplicationBaseDir { get; private set; }

        /// <summary>
        /// Prepares the folders of the named application: its files go to appLocalDir, below
        /// localBase. An application that is already there is used as it is.
        /// </summary>
        internal void StartLoadingApplication(string localBase, string appLocalDir, string applicationName)
        {
            // CreateDirectory also creates missing parent folders and does nothing when the folder
            // already exists. Because of this, files already present there are kept.
            System.IO.Directory.CreateDirectory(appLocalDir);
            ApplicationBaseDir = localBase;
            // GetFileName returns the last path segment, so "/data/apps/shop" gives "shop". A path
            // with a trailing separator such as "/data/apps/shop/" gives an empty string.
            AssetHtmlFolder = System.IO.Path.GetFileName(appLocalDir);
            AssetType = "folder";
            // The archive folder is the same application folder, so files in the archive folder
            // and the application's files share one place.
            ArchiveFolder = appLocalDir;
        }

        public bool IsAvailable { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]get; }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public void Download(string srcguid, string filename, string path)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        private void FireDataError(Exception error)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        private void FireDataAvailable()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public void UrlDataUpdated(string id)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        static FileDownloader()
        {
        }
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        private void DownloadCompleted(object err, IDataRequest request)
        {
        }
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        private void ExtractArchive(string guid)
        {
        }
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        private void ArchiveDownloadCompleted(object err, IDataRequest request)
        {
        }
    }
}
