/*
 * Image helpers: an extension that loads the image at a URL onto a button at a requested size (Raw
 * by default), and a generic method that saves an image as PNG at a location.
 */
using UIKit;
using Foundation;
using System.Net.Http;
using System.Runtime.CompilerServices;

namespace Pelvedor
{
	static class ImageUtils
	{
		[MethodImpl (MethodImplOptions.NoInlining)]
		internal static void Assign (this UIButton instance, string url, ImageRequestSize requestSize = ImageRequestSize.Raw)
		{
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		internal static void SaveImageAsPNG<T> (string location, T image)
		{
		}
	}
}
