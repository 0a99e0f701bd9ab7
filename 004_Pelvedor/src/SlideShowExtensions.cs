using System;
using CoreGraphics;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Measures and buttons of the slideshow.
	/// </summary>
	static class SlideShowExtensions
	{
		/// <summary>
		/// The height the text takes in a label of the width, in the font.
		/// </summary>
		internal static nfloat LabelHeight (this string text, nfloat width, UIFont font)
		{
			if (string.IsNullOrEmpty (text))
				return 0;
			return new UIView ().StringSize (text, font, new CGSize (width, nfloat.MaxValue)).Height;
		}

		/// <summary>
		/// The play button shows the other state: its selected state is "playing".
		/// </summary>
		internal static void UpdatePlayButton (this UIButton button)
		{
			if (button != null)
				button.Selected = !button.Selected;
		}
	}
}
