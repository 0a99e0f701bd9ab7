// Stand-in of the iOS SDK: a rectangle.
using System;

namespace CoreGraphics
{
	public struct CGRect : IEquatable<CGRect>
	{
		public nfloat X;
		public nfloat Y;
		public nfloat Width;
		public nfloat Height;

		public CGRect (nfloat x, nfloat y, nfloat width, nfloat height) { X = x; Y = y; Width = width; Height = height; }
		public CGRect (double x, double y, double width, double height) : this ((nfloat) x, (nfloat) y, (nfloat) width, (nfloat) height) { }
		public CGRect (float x, float y, float width, float height) : this ((nfloat) x, (nfloat) y, (nfloat) width, (nfloat) height) { }
		public CGRect (CGPoint location, CGSize size) : this (location.X, location.Y, size.Width, size.Height) { }

		public static readonly CGRect Empty;

		public CGPoint Location { get => new CGPoint (X, Y); set { X = value.X; Y = value.Y; } }
		public CGSize Size { get => new CGSize (Width, Height); set { Width = value.Width; Height = value.Height; } }
		public nfloat Left => X;
		public nfloat Top => Y;
		public nfloat Right => X + Width;
		public nfloat Bottom => Y + Height;
		public bool IsEmpty => Width <= 0 || Height <= 0;

		public nfloat GetMinX () => X;
		public nfloat GetMinY () => Y;
		public nfloat GetMidX () => X + Width / 2;
		public nfloat GetMidY () => Y + Height / 2;
		public nfloat GetMaxX () => X + Width;
		public nfloat GetMaxY () => Y + Height;

		public bool Contains (CGPoint p) => p.X >= X && p.X < Right && p.Y >= Y && p.Y < Bottom;
		public bool Contains (CGRect r) => r.X >= X && r.Right <= Right && r.Y >= Y && r.Bottom <= Bottom;
		public bool IntersectsWith (CGRect r) => r.X < Right && X < r.Right && r.Y < Bottom && Y < r.Bottom;
		public CGRect Inset (nfloat dx, nfloat dy) => new CGRect (X + dx, Y + dy, Width - 2 * dx, Height - 2 * dy);
		public void Offset (nfloat dx, nfloat dy) { X += dx; Y += dy; }

		public static CGRect Union (CGRect a, CGRect b)
		{
			if (a.IsEmpty)
				return b;
			if (b.IsEmpty)
				return a;
			var x = NMath.Min (a.X, b.X);
			var y = NMath.Min (a.Y, b.Y);
			return new CGRect (x, y, NMath.Max (a.Right, b.Right) - x, NMath.Max (a.Bottom, b.Bottom) - y);
		}

		public CGRect UnionWith (CGRect rect) => Union (this, rect);

		/// <summary>The overlap of the two rectangles; Empty when they do not overlap.</summary>
		public static CGRect Intersect (CGRect a, CGRect b)
		{
			var x = NMath.Max (a.X, b.X);
			var y = NMath.Max (a.Y, b.Y);
			var r = NMath.Min (a.Right, b.Right);
			var btm = NMath.Min (a.Bottom, b.Bottom);
			return r < x || btm < y ? Empty : new CGRect (x, y, r - x, btm - y);
		}

		public void Intersect (CGRect rect) => this = Intersect (this, rect);
		public static CGRect FromLTRB (nfloat left, nfloat top, nfloat right, nfloat bottom) => new CGRect (left, top, right - left, bottom - top);
		public void Inflate (nfloat x, nfloat y) { X -= x; Y -= y; Width += 2 * x; Height += 2 * y; }

		public static bool operator == (CGRect a, CGRect b) => a.X == b.X && a.Y == b.Y && a.Width == b.Width && a.Height == b.Height;
		public static bool operator != (CGRect a, CGRect b) => !(a == b);
		public static implicit operator System.Drawing.RectangleF (CGRect r) => new System.Drawing.RectangleF ((float) r.X, (float) r.Y, (float) r.Width, (float) r.Height);
		public static implicit operator CGRect (System.Drawing.RectangleF r) => new CGRect (r.X, r.Y, r.Width, r.Height);

		public bool Equals (CGRect other) => this == other;
		public override bool Equals (object obj) => obj is CGRect r && this == r;
		public override int GetHashCode () => X.GetHashCode () ^ Y.GetHashCode () ^ Width.GetHashCode () ^ Height.GetHashCode ();
		public override string ToString () => "{X=" + X + ",Y=" + Y + ",Width=" + Width + ",Height=" + Height + "}";
	}
}
