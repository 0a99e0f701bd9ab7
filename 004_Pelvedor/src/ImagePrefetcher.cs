using System;
using System.Collections;
using System.Linq;

namespace Pelvedor
{
	/// <summary>
	/// Fetches the images of a list's coming rows into the image cache before they are shown.
	/// </summary>
	class ImagePrefetcher
	{
		/// <summary>
		/// Each item's image (its address by url) goes into the cache; done runs once all are kept.
		/// </summary>
		internal void DownloadInBackground(IEnumerable items, Func<object, string> url, int size, int page, Action done)
		{
			var addresses = items.Cast<object>().Select(url).Where(a => !string.IsNullOrEmpty(a) && a.Contains("://")).ToList();
			var left = addresses.Count;
			if (left == 0)
				done();
			foreach (var address in addresses)
				RemoteImageDownloader.Current.AddImageForDownloadToCache(address, path => { if (--left == 0) done(); });
		}
	}
}
