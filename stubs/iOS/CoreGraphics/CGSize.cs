// Stand-in of the iOS SDK: a size.
using System;

namespace CoreGraphics
{
	public struct CGSize : IEquatable<CGSize>
	{
		public nfloat Width;
		public nfloat Height;

		public CGSize (nfloat width, nfloat height) { Width = width; Height = height; }
		public CGSize (double width, double height) { Width = (nfloat) width; Height = (nfloat) height; }
		public CGSize (float width, float height) { Width = width; Height = height; }

		public static readonly CGSize Empty;
		public bool IsEmpty => Width == 0 && Height == 0;

		public static bool operator == (CGSize a, CGSize b) => a.Width == b.Width && a.Height == b.Height;
		public static bool operator != (CGSize a, CGSize b) => !(a == b);
		public static implicit operator System.Drawing.SizeF (CGSize s) => new System.Drawing.SizeF ((float) s.Width, (float) s.Height);
		public static implicit operator CGSize (System.Drawing.SizeF s) => new CGSize (s.Width, s.Height);

		public bool Equals (CGSize other) => this == other;
		public override bool Equals (object obj) => obj is CGSize s && this == s;
		public override int GetHashCode () => Width.GetHashCode () ^ (Height.GetHashCode () << 1);
		public override string ToString () => "{Width=" + Width + ", Height=" + Height + "}";
	}
}
