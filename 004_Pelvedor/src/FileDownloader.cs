using System;
using Foundation;
using Pelvedor.Touch;

using System.Collections.Generic;

using ICSharpCode.SharpZipLib.Zip;
using CoreFoundation;

using Newtonsoft.Json;
using Pelvedor.DataSource;

namespace Pelvedor
{
    /// <summary>
    /// Downloads files and content archives and raises DataAvailable or DataError when done.
    /// </summary>
    class FileDownloader : IUrlDataUpdated<string>
    {
        /// <summary>
        /// Maps a URL key to the downloaded bytes.
        /// </summary>
        private UrlCache<string, byte[]> cache;
        private Dictionary<string, string> downloads;
        private static readonly string MARKER;
        private string ArchiveFolder;
        /// <summary>
        /// Static, so one value is shared by every downloader instance.
        /// </summary>
        private static string unzipping;
        public UrlCache<string, byte[]> Cache { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]private set; [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]get; }
        /// <summary>
        /// Raised once downloaded data can be read.
        /// </summary>
        public event EventHandler DataAvailable;

        /// <summary>
        /// Raised with no data; the failure goes through FireDataError.
        /// </summary>
        public event EventHandler DataError;

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public FileDownloader()
        {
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
