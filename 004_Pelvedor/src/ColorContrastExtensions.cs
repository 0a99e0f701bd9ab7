using System;
using System.Linq;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Colours shifted from a colour and text colours picked for their contrast with a background.
	/// </summary>
	internal static class ColorContrastExtensions
	{
		/// <summary>
		/// The colour with the hue, saturation, brightness and alpha moved by the offsets (each kept
		/// between 0 and 1).
		/// </summary>
		internal static UIColor ColorWithHueOffset(this UIColor color, nfloat hue, nfloat saturation, nfloat brightness, nfloat alpha)
		{
			nfloat h, s, b, a;
			color.GetHSBA(out h, out s, out b, out a);
			Func<nfloat, nfloat> clamp = v => NMath.Max(0, NMath.Min(1, v));
			return UIColor.FromHSBA(clamp(h + hue), clamp(s + saturation), clamp(b + brightness), clamp(a + alpha));
		}

		/// <summary>
		/// The first candidate whose contrast with the colour is at least the ratio asked (as WCAG
		/// counts it); the one of most contrast when none is.
		/// </summary>
		internal static UIColor FindBestTextColor(this UIColor background, float ratio, params UIColor[] candidates)
		{
			return candidates.FirstOrDefault(c => Contrast(background, c) >= ratio) ?? candidates.OrderByDescending(c => Contrast(background, c)).First();
		}

		/// <summary>
		/// The colour of the name ("white", "#RRGGBB" ...), or black or white where it would not stand
		/// out from the background (a contrast below 3:1).
		/// </summary>
		internal static UIColor FitColorToBackground(this string name, UIColor background)
		{
			string hex;
			if (name != null && LayoutDefinition.ColorMap != null && LayoutDefinition.ColorMap.TryGetValue(name, out hex))
				name = hex;
			var color = ColorUtility.ColorFromHex(name) ?? UIColor.White;
			return Contrast(background, color) >= 3 ? color : background.FindBestTextColor(3, UIColor.White, UIColor.Black);
		}

		static double Contrast(UIColor one, UIColor other)
		{
			var l1 = Luminance(one);
			var l2 = Luminance(other);
			return (Math.Max(l1, l2) + 0.05) / (Math.Min(l1, l2) + 0.05);
		}

		static double Luminance(UIColor color)
		{
			nfloat r, g, b, a;
			color.GetRGBA(out r, out g, out b, out a);
			Func<nfloat, double> channel = c => c <= 0.03928 ? c / 12.92 : Math.Pow((c + 0.055) / 1.055, 2.4);
			return 0.2126 * channel(r) + 0.7152 * channel(g) + 0.0722 * channel(b);
		}
	}
}
