// Stand-in of the iOS SDK: a 2D affine transform (x' = xx*x + xy*y + x0, y' = yx*x + yy*y + y0).
using System;

namespace CoreGraphics
{
	public struct CGAffineTransform : IEquatable<CGAffineTransform>
	{
		public nfloat xx, yx, xy, yy, x0, y0;

		public CGAffineTransform (nfloat xx, nfloat yx, nfloat xy, nfloat yy, nfloat x0, nfloat y0)
		{
			this.xx = xx; this.yx = yx; this.xy = xy; this.yy = yy; this.x0 = x0; this.y0 = y0;
		}

		public static CGAffineTransform MakeIdentity () => new CGAffineTransform (1, 0, 0, 1, 0, 0);
		public static CGAffineTransform MakeScale (nfloat sx, nfloat sy) => new CGAffineTransform (sx, 0, 0, sy, 0, 0);
		public static CGAffineTransform MakeTranslation (nfloat tx, nfloat ty) => new CGAffineTransform (1, 0, 0, 1, tx, ty);
		public static CGAffineTransform MakeRotation (nfloat angle)
		{
			var c = (nfloat) Math.Cos (angle);
			var s = (nfloat) Math.Sin (angle);
			return new CGAffineTransform (c, s, -s, c, 0, 0);
		}

		public bool IsIdentity => xx == 1 && yx == 0 && xy == 0 && yy == 1 && x0 == 0 && y0 == 0;

		/// <summary>a then b.</summary>
		public static CGAffineTransform Multiply (CGAffineTransform a, CGAffineTransform b) => new CGAffineTransform (
			a.xx * b.xx + a.yx * b.xy, a.xx * b.yx + a.yx * b.yy,
			a.xy * b.xx + a.yy * b.xy, a.xy * b.yx + a.yy * b.yy,
			a.x0 * b.xx + a.y0 * b.xy + b.x0, a.x0 * b.yx + a.y0 * b.yy + b.y0);

		public void Multiply (CGAffineTransform b) => this = Multiply (this, b);
		public void Scale (nfloat sx, nfloat sy) => this = Multiply (MakeScale (sx, sy), this);
		public void Translate (nfloat tx, nfloat ty) => this = Multiply (MakeTranslation (tx, ty), this);
		public void Rotate (nfloat angle) => this = Multiply (MakeRotation (angle), this);

		public CGAffineTransform Invert ()
		{
			var det = xx * yy - yx * xy;
			if (det == 0)
				return this;
			return new CGAffineTransform (yy / det, -yx / det, -xy / det, xx / det, (xy * y0 - yy * x0) / det, (yx * x0 - xx * y0) / det);
		}

		public CGPoint TransformPoint (CGPoint p) => new CGPoint (xx * p.X + xy * p.Y + x0, yx * p.X + yy * p.Y + y0);
		public CGSize TransformSize (CGSize s) => new CGSize (xx * s.Width + xy * s.Height, yx * s.Width + yy * s.Height);

		public CGRect TransformRect (CGRect r)
		{
			var a = TransformPoint (new CGPoint (r.X, r.Y));
			var b = TransformPoint (new CGPoint (r.Right, r.Y));
			var c = TransformPoint (new CGPoint (r.X, r.Bottom));
			var d = TransformPoint (new CGPoint (r.Right, r.Bottom));
			var minX = NMath.Min (NMath.Min (a.X, b.X), NMath.Min (c.X, d.X));
			var minY = NMath.Min (NMath.Min (a.Y, b.Y), NMath.Min (c.Y, d.Y));
			var maxX = NMath.Max (NMath.Max (a.X, b.X), NMath.Max (c.X, d.X));
			var maxY = NMath.Max (NMath.Max (a.Y, b.Y), NMath.Max (c.Y, d.Y));
			return new CGRect (minX, minY, maxX - minX, maxY - minY);
		}

		public static CGAffineTransform operator * (CGAffineTransform a, CGAffineTransform b) => Multiply (a, b);
		public static bool operator == (CGAffineTransform a, CGAffineTransform b) => a.Equals (b);
		public static bool operator != (CGAffineTransform a, CGAffineTransform b) => !a.Equals (b);

		public bool Equals (CGAffineTransform o) => xx == o.xx && yx == o.yx && xy == o.xy && yy == o.yy && x0 == o.x0 && y0 == o.y0;
		public override bool Equals (object obj) => obj is CGAffineTransform t && Equals (t);
		public override int GetHashCode () => xx.GetHashCode () ^ yy.GetHashCode () ^ x0.GetHashCode () ^ y0.GetHashCode ();
		public override string ToString () => $"[{xx}, {yx}, {xy}, {yy}, {x0}, {y0}]";
	}
}
