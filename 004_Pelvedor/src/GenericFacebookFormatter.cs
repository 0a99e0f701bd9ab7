using System;
using Foundation;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Makes the texts of Facebook posts ready to show.
	/// </summary>
	internal static class GenericFacebookFormatter
	{
		/// <summary>
		/// The text in the colour given and the system font (bold when asked, smaller when it is to
		/// fit a list row); null text gives an empty one.
		/// </summary>
		internal static NSAttributedString CreateAttributedString (UIView view, string text, bool bold, UIColor color, bool small = false)
		{
			var size = small ? 13 : 15;
			var font = bold ? UIFont.BoldSystemFontOfSize (size) : UIFont.SystemFontOfSize (size);
			return new NSAttributedString (text ?? "", new UIStringAttributes { ForegroundColor = color, Font = font });
		}

		/// <summary>
		/// The text with its HTML entities (&amp;amp;, &amp;#39; ...) decoded; null stays null.
		/// </summary>
		internal static string HTMLDecode (string text)
		{
			return text == null ? null : System.Net.WebUtility.HtmlDecode (text);
		}
	}
}
