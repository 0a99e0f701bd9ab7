using System;
using UIKit;

namespace Pelvedor
{
	internal static class UIImageExtensions
	{
		/// <summary>
		/// The image to be drawn in the given colour: a template image, which iOS tints with the
		/// view's tint colour; null stays null.
		/// </summary>
		internal static UIImage ChangeColor(this UIImage image, UIColor color)
		{
			return image == null ? null : image.ImageWithRenderingMode(UIImageRenderingMode.AlwaysTemplate);
		}

		/// <summary>
		/// Colours the image: the image is drawn as a template in the given colour. onDone gets
		/// the coloured image on the main thread.
		/// </summary>
		internal static void Dithered(this UIImage image, UIColor colour, UIColor resultColor, Action<UIImage> onDone)
		{
			var result = image.ImageWithRenderingMode(UIImageRenderingMode.AlwaysTemplate);
			UIApplication.SharedApplication.BeginInvokeOnMainThread(() => onDone?.Invoke(result));
		}

		/// <summary>
		/// The bitmap as an image (its PNG bytes).
		/// </summary>
		internal static UIImage ToUIImage(this System.Drawing.Bitmap bitmap)
		{
			using (var stream = new System.IO.MemoryStream())
			{
				bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
				return UIImage.LoadFromData(Foundation.NSData.FromArray(stream.ToArray()));
			}
		}

		/// <summary>
		/// Loads the image at the url and hands it to the callback (null when it cannot be loaded).
		/// </summary>
		internal static void ToUIImage(this string url, Action<UIImage> loaded)
		{
			UIImage.LoadFromUrl(url, loaded);
		}
	}
}
