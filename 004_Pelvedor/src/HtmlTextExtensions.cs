using System;
using System.Net;
using System.Text.RegularExpressions;
using Foundation;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// HTML text turned into the attributed text a label shows.
	/// </summary>
	internal static class HtmlTextExtensions
	{
		static readonly Regex LineBreaks = new Regex(@"<\s*br\s*/?\s*>|</\s*(p|div|li|h[1-6])\s*>", RegexOptions.IgnoreCase);
		static readonly Regex Tags = new Regex(@"<[^>]*>");

		/// <summary>
		/// The text of the HTML (line breaks for br and closed blocks, entities decoded) in the given
		/// font and text colour; a font name that is unknown gives the system font. The link colour
		/// has no link to colour once the tags are gone.
		/// </summary>
		internal static NSAttributedString GetAttributedString(this string html, string fontName, nfloat pointSize, string textColorHex, string linkColorHex)
		{
			var text = html ?? string.Empty;
			text = LineBreaks.Replace(text, "\n");
			text = Tags.Replace(text, string.Empty);
			text = WebUtility.HtmlDecode(text).TrimEnd('\n');
			var font = UIFont.FromName(fontName, pointSize) ?? UIFont.SystemFontOfSize(pointSize);
			return new NSAttributedString(text, font, FromHex(textColorHex));
		}

		/// <summary>
		/// "#RRGGBB" or "#RRGGBBAA"; anything else gives null.
		/// </summary>
		static UIColor FromHex(string hex)
		{
			if (string.IsNullOrEmpty(hex))
				return null;
			hex = hex.TrimStart('#');
			int value;
			if ((hex.Length != 6 && hex.Length != 8) || !int.TryParse(hex.Substring(0, 6), System.Globalization.NumberStyles.HexNumber, null, out value))
				return null;
			int alpha = 255;
			if (hex.Length == 8 && !int.TryParse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber, null, out alpha))
				return null;
			return UIColor.FromRGBA((value >> 16) & 0xFF, (value >> 8) & 0xFF, value & 0xFF, alpha);
		}
	}
}
