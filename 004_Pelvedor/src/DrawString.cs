using System;
using CoreGraphics;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Measures text as it would be drawn.
	/// </summary>
	internal static class DrawString
	{
		/// <summary>
		/// The size the text takes in that font within the width of the size (a height of 0 is unbounded).
		/// </summary>
		internal static CGSize sizeWithFontConstrainedToSize(string text, UIFont font, CGSize size, UILineBreakMode mode)
		{
			return new UILabel().StringSize(text, font, size, mode);
		}
	}
}
