using System;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Requests one image by its id or address from the app's image cache and hands it to
	/// CacheRequest.
	/// </summary>
	internal class ImageRequestor
	{
		/// <summary>
		/// Gets the image once it is there (null when it could not be loaded).
		/// </summary>
		internal Action<UIImage, ICacheRequest<string>> CacheRequest { get; set; }

		/// <summary>
		/// Loads the image of the id or address at the size (the width it is shown at); an image
		/// that is still loading is handed over once it has loaded.
		/// </summary>
		internal void ExecuteRequest(string image, float size)
		{
			var loaded = string.IsNullOrEmpty(image) ? null : AppDelegate.AppImageCache[image];
			var proxy = loaded as UIImageProxy;
			if (proxy != null)
				proxy.AttachListener(null, (result, request) => CacheRequest?.Invoke(result, request));
			else if (CacheRequest != null)
				CacheRequest(loaded, null);
		}
	}
}
