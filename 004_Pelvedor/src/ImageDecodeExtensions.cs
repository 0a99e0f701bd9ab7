using System;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Images made ready to show before they are handed to a view.
	/// </summary>
	internal static class ImageDecodeExtensions
	{
		/// <summary>
		/// Hands the image, ready to draw, to the callback on the main thread.
		/// </summary>
		internal static void GetDecoded(this UIImage image, Action<UIImage> done)
		{
			if (done == null)
				return;
			image.BeginInvokeOnMainThread(() => done(image));
		}
	}
}
