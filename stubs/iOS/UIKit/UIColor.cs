// Stand-in of the iOS SDK: a colour kept as RGBA components in 0..1.
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public class UIColor : NSObject
	{
		readonly nfloat r, g, b, a;

		public UIColor (nfloat red, nfloat green, nfloat blue, nfloat alpha) { r = red; g = green; b = blue; a = alpha; }

		public static UIColor FromRGB (int red, int green, int blue) => FromRGBA (red, green, blue, 255);
		public static UIColor FromRGBA (int red, int green, int blue, int alpha) => new UIColor (red / 255f, green / 255f, blue / 255f, alpha / 255f);
		public static UIColor FromRGB (nfloat red, nfloat green, nfloat blue) => new UIColor (red, green, blue, 1);
		public static UIColor FromRGBA (nfloat red, nfloat green, nfloat blue, nfloat alpha) => new UIColor (red, green, blue, alpha);
		public static UIColor FromWhiteAlpha (nfloat white, nfloat alpha) => new UIColor (white, white, white, alpha);

		public static UIColor Black => new UIColor (0, 0, 0, 1);
		public static UIColor White => new UIColor (1, 1, 1, 1);
		public static UIColor Clear => new UIColor (0, 0, 0, 0);

		public CGColor CGColor => new CGColor (r, g, b, a);

		public void GetRGBA (out nfloat red, out nfloat green, out nfloat blue, out nfloat alpha)
		{
			red = r; green = g; blue = b; alpha = a;
		}

		public UIColor ColorWithAlpha (nfloat alpha) => new UIColor (r, g, b, alpha);

		public override bool Equals (object obj) => obj is UIColor c && c.r == r && c.g == g && c.b == b && c.a == a;
		public override int GetHashCode () => r.GetHashCode () ^ g.GetHashCode () ^ b.GetHashCode () ^ a.GetHashCode ();
		public override string ToString () => $"UIColor({r:0.###},{g:0.###},{b:0.###},{a:0.###})";
	}
}
