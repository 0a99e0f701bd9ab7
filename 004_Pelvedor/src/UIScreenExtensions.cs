using CoreGraphics;
using UIKit;

namespace Pelvedor
{
	internal static class UIScreenExtensions
	{
		/// <summary>
		/// The height of the screen in pixels.
		/// </summary>
		internal static int CalcHeight(this UIScreen screen)
		{
			return (int)(screen.Bounds.Height * screen.Scale);
		}

		/// <summary>
		/// The size of the screen in pixels: the size an image fits best.
		/// </summary>
		internal static CGSize GetBestScreenSize(this UIScreen screen)
		{
			return new CGSize(screen.Bounds.Width * screen.Scale, screen.Bounds.Height * screen.Scale);
		}
	}
}
