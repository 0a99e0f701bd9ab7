// Stand-in of the iOS SDK: a colour space and a gradient that keeps its colours and stop locations; nothing is drawn.
using System;

namespace CoreGraphics
{
	public class CGColorSpace : IDisposable
	{
		CGColorSpace () { }

		public static CGColorSpace CreateDeviceRGB () => new CGColorSpace ();

		public void Dispose () { }
	}

	[Flags]
	public enum CGGradientDrawingOptions : uint
	{
		None = 0,
		DrawsBeforeStartLocation = 1,
		DrawsAfterEndLocation = 2,
	}

	public class CGGradient : IDisposable
	{
		public CGGradient (CGColorSpace colorspace, CGColor [] colors, nfloat [] locations)
		{
			ColorSpace = colorspace;
			Colors = colors ?? new CGColor [0];
			Locations = locations;
		}

		public CGColorSpace ColorSpace { get; }
		public CGColor [] Colors { get; }
		public nfloat [] Locations { get; }

		public void Dispose () { }
	}
}
