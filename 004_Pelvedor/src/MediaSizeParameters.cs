using CoreGraphics;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The size an image is made for, and whether it fills it.
	/// </summary>
	internal class MediaSizeParameters
	{
		internal CGSize Size { get; private set; }

		internal bool Fill { get; private set; }

		/// <summary>
		/// An image that fills the view's size.
		/// </summary>
		internal static MediaSizeParameters FillSize (UIView view)
		{
			return new MediaSizeParameters { Size = view.Bounds.Size, Fill = true };
		}
	}
}
