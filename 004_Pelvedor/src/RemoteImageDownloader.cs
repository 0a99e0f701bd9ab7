using System;
using System.IO;
using System.Threading.Tasks;

namespace Pelvedor
{
	/// <summary>
	/// Downloads images of web addresses into the image cache.
	/// </summary>
	internal class RemoteImageDownloader
	{
		static readonly RemoteImageDownloader current = new RemoteImageDownloader();

		internal static RemoteImageDownloader Current { get { return current; } }

		/// <summary>
		/// Whether the image of the address is kept in the cache.
		/// </summary>
		internal bool IsURLInCache(string url)
		{
			return File.Exists(ImageCache.Instance.FilePathFor(url));
		}

		/// <summary>
		/// Hands the cached file of the image to done once it is kept (downloading it first when
		/// needed); a path that does not exist when it cannot be had.
		/// </summary>
		internal void AddImageForDownloadToCache(string url, Action<string> done)
		{
			ImageCache.Instance.GetImagePath(url, (s, e) => done(e.HadError ? ImageCache.Instance.FilePathFor(url) : e.FilePath));
		}

		/// <summary>
		/// The name the image of the address has in the cache.
		/// </summary>
		internal string GenerateLocalFileName(string url)
		{
			return Path.GetFileName(ImageCache.Instance.FilePathFor(url));
		}
	}
}
