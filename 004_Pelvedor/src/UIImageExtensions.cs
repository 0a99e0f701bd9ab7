using System;
using UIKit;

namespace Pelvedor
{
	internal static class UIImageExtensions
	{
		/// <summary>
		/// The image view draws its image in the colour (as a template image).
		/// </summary>
		internal static void Tint(this UIImageView view, UIColor color)
		{
			view.Image = view.Image.ChangeColor(color);
			view.TintColor = color;
		}

		/// <summary>
		/// True when there is an object.
		/// </summary>
		internal static bool IsNotNull(this object value)
		{
			return value != null;
		}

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
		/// The image scaled down, keeping its proportions, to fit the width and height; a smaller
		/// image is kept as it is.
		/// </summary>
		internal static UIImage ChangeSizeToMax(this UIImage image, nfloat maxWidth, nfloat maxHeight)
		{
			var factor = (nfloat)Math.Min(1, Math.Min(maxWidth / image.Size.Width, maxHeight / image.Size.Height));
			if (factor >= 1)
				return image;
			var size = new CoreGraphics.CGSize(image.Size.Width * factor, image.Size.Height * factor);
			UIGraphics.BeginImageContextWithOptions(size, false, 0);
			image.Draw(new CoreGraphics.CGRect(CoreGraphics.CGPoint.Empty, size));
			var result = UIGraphics.GetImageFromCurrentImageContext();
			UIGraphics.EndImageContext();
			return result;
		}

		/// <summary>
		/// The image with its corners rounded off at the radius.
		/// </summary>
		internal static UIImage ImageWithRoundedCorners(this UIImage image, nfloat radius)
		{
			var rect = new CoreGraphics.CGRect(CoreGraphics.CGPoint.Empty, image.Size);
			UIGraphics.BeginImageContextWithOptions(image.Size, false, image.CurrentScale);
			UIBezierPath.FromRoundedRect(rect, radius).AddClip();
			image.Draw(rect);
			var result = UIGraphics.GetImageFromCurrentImageContext();
			UIGraphics.EndImageContext();
			return result;
		}

		/// <summary>
		/// The image drawn at the new width and height (ScaleToFill stretches it to them).
		/// </summary>
		internal static UIImage Resize(this UIImage image, nfloat newWidth, nfloat newHeight, UIViewContentMode contentMode)
		{
			var size = new CoreGraphics.CGSize(newWidth, newHeight);
			UIGraphics.BeginImageContextWithOptions(size, false, 0);
			image.Draw(new CoreGraphics.CGRect(CoreGraphics.CGPoint.Empty, size));
			var result = UIGraphics.GetImageFromCurrentImageContext();
			UIGraphics.EndImageContext();
			return result;
		}

		/// <summary>
		/// The frame the text takes in the font, wrapped at the width.
		/// </summary>
		internal static CoreGraphics.CGRect StringSizeOnWidth(this UILabel label, nfloat width, string text, UIFont font)
		{
			var size = label.StringSize(text ?? string.Empty, font, new CoreGraphics.CGSize(width, nfloat.MaxValue), UILineBreakMode.WordWrap);
			return new CoreGraphics.CGRect(CoreGraphics.CGPoint.Empty, size);
		}

		/// <summary>
		/// Loads the image at the url and hands it to the callback (null when it cannot be loaded).
		/// </summary>
		internal static void ToUIImage(this string url, Action<UIImage> loaded)
		{
			UIImage.LoadFromUrl(url, loaded);
		}

		/// <summary>
		/// The image made to fit a square of the size (its sides in proportion).
		/// </summary>
		internal static UIImage ScaleTo(this UIImage image, nfloat size)
		{
			return image.ChangeSizeToMax(size, size);
		}
	}
}
