using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// How an image is loaded into a view: the size it is cut to, and the image shown until it is loaded.
	/// </summary>
	internal class ImageLoaderParameters
	{
		internal MediaSizeParameters ThumbnailParameter { get; set; }

		/// <summary>
		/// Whether a cached image may be used while only part of it is processed.
		/// </summary>
		internal bool ProcessCachedPartially { get; set; }

		internal UIImage DefaultImage { get; private set; }

		internal ImageLoaderParameters SetDefaultImages (UIImage image)
		{
			DefaultImage = image;
			return this;
		}
	}
}
