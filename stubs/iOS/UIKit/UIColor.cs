// Stand-in of the iOS SDK: a colour kept as RGBA components in 0..1 (or as the image it is a pattern of).
// The named colours are shared instances, as on iOS.
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public class UIColor : NSObject
	{
		readonly nfloat r, g, b, a;

		public UIColor (nfloat red, nfloat green, nfloat blue, nfloat alpha) { r = red; g = green; b = blue; a = alpha; }
		public UIColor (nfloat white, nfloat alpha) : this (white, white, white, alpha) { }
		public UIColor (CGColor color) : this (color.Components [0], color.Components [1], color.Components [2], color.Alpha) { }

		UIColor (UIImage pattern) : this (0, 0, 0, 1) { PatternImage = pattern; }

		/// <summary>The image this colour tiles, for a pattern colour.</summary>
		public UIImage PatternImage { get; }

		public static UIColor FromRGB (int red, int green, int blue) => FromRGBA (red, green, blue, 255);
		public static UIColor FromRGBA (int red, int green, int blue, int alpha) => new UIColor (red / 255f, green / 255f, blue / 255f, alpha / 255f);
		public static UIColor FromRGB (nfloat red, nfloat green, nfloat blue) => new UIColor (red, green, blue, 1);
		public static UIColor FromRGBA (nfloat red, nfloat green, nfloat blue, nfloat alpha) => new UIColor (red, green, blue, alpha);
		public static UIColor FromRGB (byte red, byte green, byte blue) => FromRGBA ((int) red, green, blue, 255);
		public static UIColor FromRGBA (byte red, byte green, byte blue, byte alpha) => FromRGBA ((int) red, green, blue, alpha);
		public static UIColor FromWhiteAlpha (nfloat white, nfloat alpha) => new UIColor (white, white, white, alpha);
		public static UIColor FromCGColor (CGColor color) => new UIColor (color);
		public static UIColor FromPatternImage (UIImage image) => new UIColor (image);

		public static UIColor FromHSBA (nfloat hue, nfloat saturation, nfloat brightness, nfloat alpha)
		{
			double h = (hue % 1 + 1) % 1 * 6, s = saturation, v = brightness;
			int i = (int) Math.Floor (h);
			double f = h - i, p = v * (1 - s), q = v * (1 - s * f), t = v * (1 - s * (1 - f));
			double rr, gg, bb;
			switch (i) {
			case 0: rr = v; gg = t; bb = p; break;
			case 1: rr = q; gg = v; bb = p; break;
			case 2: rr = p; gg = v; bb = t; break;
			case 3: rr = p; gg = q; bb = v; break;
			case 4: rr = t; gg = p; bb = v; break;
			default: rr = v; gg = p; bb = q; break;
			}
			return new UIColor ((nfloat) rr, (nfloat) gg, (nfloat) bb, alpha);
		}

		public static UIColor FromHSB (nfloat hue, nfloat saturation, nfloat brightness) => FromHSBA (hue, saturation, brightness, 1);

		public static UIColor Black { get; } = new UIColor (0, 0, 0, 1);
		public static UIColor DarkGray { get; } = new UIColor ((nfloat) (1 / 3.0), 1);
		public static UIColor LightGray { get; } = new UIColor ((nfloat) (2 / 3.0), 1);
		public static UIColor White { get; } = new UIColor (1, 1, 1, 1);
		public static UIColor Gray { get; } = new UIColor (0.5f, 1);
		public static UIColor Red { get; } = new UIColor (1, 0, 0, 1);
		public static UIColor Green { get; } = new UIColor (0, 1, 0, 1);
		public static UIColor Blue { get; } = new UIColor (0, 0, 1, 1);
		public static UIColor Cyan { get; } = new UIColor (0, 1, 1, 1);
		public static UIColor Yellow { get; } = new UIColor (1, 1, 0, 1);
		public static UIColor Magenta { get; } = new UIColor (1, 0, 1, 1);
		public static UIColor Orange { get; } = new UIColor (1, 0.5f, 0, 1);
		public static UIColor Purple { get; } = new UIColor (0.5f, 0, 0.5f, 1);
		public static UIColor Brown { get; } = new UIColor (0.6f, 0.4f, 0.2f, 1);
		public static UIColor Clear { get; } = new UIColor (0, 0, 0, 0);
		public static UIColor LightTextColor { get; } = new UIColor (1, 0.6f);
		public static UIColor DarkTextColor { get; } = new UIColor (0, 1);
		public static UIColor GroupTableViewBackgroundColor { get; } = new UIColor (0.937f, 0.937f, 0.957f, 1);
		public static UIColor ScrollViewTexturedBackgroundColor { get; } = new UIColor (0.435f, 0.443f, 0.475f, 1);
		public static UIColor ViewFlipsideBackgroundColor { get; } = new UIColor (0.122f, 0.129f, 0.141f, 1);
		public static UIColor UnderPageBackgroundColor { get; } = new UIColor (0.71f, 0.722f, 0.749f, 1);

		public CGColor CGColor => new CGColor (r, g, b, a);

		public void GetRGBA (out nfloat red, out nfloat green, out nfloat blue, out nfloat alpha)
		{
			red = r; green = g; blue = b; alpha = a;
		}

		public bool GetWhite (out nfloat white, out nfloat alpha)
		{
			white = (r + g + b) / 3;
			alpha = a;
			return r == g && g == b;
		}

		public void GetHSBA (out nfloat hue, out nfloat saturation, out nfloat brightness, out nfloat alpha)
		{
			var max = NMath.Max (r, NMath.Max (g, b));
			var min = NMath.Min (r, NMath.Min (g, b));
			var d = max - min;
			brightness = max;
			saturation = max == 0 ? 0 : d / max;
			nfloat h = 0;
			if (d != 0) {
				if (max == r)
					h = (g - b) / d % 6;
				else if (max == g)
					h = (b - r) / d + 2;
				else
					h = (r - g) / d + 4;
				h /= 6;
				if (h < 0)
					h += 1;
			}
			hue = h;
			alpha = a;
		}

		public UIColor ColorWithAlpha (nfloat alpha) => new UIColor (r, g, b, alpha);

		/// <summary>Sets the fill and stroke colour of the current context; nothing is drawn here.</summary>
		public virtual void SetColor () { }
		public virtual void SetFill () { }
		public virtual void SetStroke () { }

		public override bool Equals (object obj) => obj is UIColor c && c.r == r && c.g == g && c.b == b && c.a == a && c.PatternImage == PatternImage;
		public override int GetHashCode () => r.GetHashCode () ^ g.GetHashCode () ^ b.GetHashCode () ^ a.GetHashCode ();
		public override string ToString () => PatternImage != null ? $"UIColor(pattern {PatternImage.Name})" : $"UIColor({r:0.###},{g:0.###},{b:0.###},{a:0.###})";
	
		// A colour of the app's asset catalog; the stand-in's bundle holds none, so none is found (null, as on iOS).
		public static UIColor FromName (string name) => null;
}
}
