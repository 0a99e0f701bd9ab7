using System;
using System.Globalization;
using UIKit;

namespace Pelvedor
{
	internal static class ColorUtility
	{
		/// <summary>
		/// The colour of a hex string "rrggbb" or "aarrggbb", with or without a leading '#';
		/// anything else gives null.
		/// </summary>
		internal static UIColor ColorFromHex(string hex)
		{
			if (string.IsNullOrEmpty(hex))
				return null;
			hex = hex.TrimStart('#');
			uint value;
			if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
				return null;
			var alpha = hex.Length == 8 ? (value >> 24) & 0xff : 0xff;
			return UIColor.FromRGBA((int)((value >> 16) & 0xff), (int)((value >> 8) & 0xff), (int)(value & 0xff), (int)alpha);
		}
	}
}
