// Stand-in of the iOS SDK: a point.
using System;

namespace CoreGraphics
{
	public struct CGPoint : IEquatable<CGPoint>
	{
		public nfloat X;
		public nfloat Y;

		public CGPoint (nfloat x, nfloat y) { X = x; Y = y; }
		public CGPoint (double x, double y) { X = (nfloat) x; Y = (nfloat) y; }
		public CGPoint (float x, float y) { X = x; Y = y; }

		public static readonly CGPoint Empty;
		public bool IsEmpty => X == 0 && Y == 0;

		public static bool operator == (CGPoint a, CGPoint b) => a.X == b.X && a.Y == b.Y;
		public static bool operator != (CGPoint a, CGPoint b) => !(a == b);
		public static CGPoint operator + (CGPoint p, CGSize s) => new CGPoint (p.X + s.Width, p.Y + s.Height);
		public static CGPoint operator - (CGPoint p, CGSize s) => new CGPoint (p.X - s.Width, p.Y - s.Height);
		public static implicit operator System.Drawing.PointF (CGPoint p) => new System.Drawing.PointF ((float) p.X, (float) p.Y);
		public static implicit operator CGPoint (System.Drawing.PointF p) => new CGPoint (p.X, p.Y);

		public bool Equals (CGPoint other) => this == other;
		public override bool Equals (object obj) => obj is CGPoint p && this == p;
		public override int GetHashCode () => X.GetHashCode () ^ (Y.GetHashCode () << 1);
		public override string ToString () => "{X=" + X + ", Y=" + Y + "}";
	}
}
