using System;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Colours written as hex text, as HTML and the theme files take them.
	/// </summary>
	internal static class ColorHexExtensions
	{
		/// <summary>
		/// "#RRGGBB", or "#RRGGBBAA" with the alpha, e.g. opaque red gives "#FF0000" and
		/// "#FF0000FF".
		/// </summary>
		internal static string ToHexString(this UIColor color, bool withAlpha = true)
		{
			nfloat red, green, blue, alpha;
			color.GetRGBA(out red, out green, out blue, out alpha);
			var hex = "#" + ToByte(red).ToString("X2") + ToByte(green).ToString("X2") + ToByte(blue).ToString("X2");
			return withAlpha ? hex + ToByte(alpha).ToString("X2") : hex;
		}

		static int ToByte(nfloat component)
		{
			return (int)Math.Round(Math.Max(0, Math.Min(1, (double)component)) * 255);
		}
	}
}
