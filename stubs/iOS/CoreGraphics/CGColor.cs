// Stand-in of the iOS SDK: a colour as RGBA components in 0..1.
using System;

namespace CoreGraphics
{
	public class CGColor : ObjCRuntime.INativeObject
	{
		public IntPtr Handle => IntPtr.Zero;
		public CGColor (nfloat red, nfloat green, nfloat blue, nfloat alpha) { Components = new nfloat [] { red, green, blue, alpha }; }

		public nfloat [] Components { get; }
		public nfloat Alpha => Components [3];
	}
}
