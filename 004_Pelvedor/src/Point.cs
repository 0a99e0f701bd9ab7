using System;
using CoreGraphics;

namespace Pelvedor
{
	/// <summary>
	/// A point in a view's coordinates, where a sprite run starts or ends; it serves wherever a
	/// CGPoint is asked for.
	/// </summary>
	internal struct Point
	{
		public static readonly Point Zero = new Point (0, 0);

		public nfloat X;
		public nfloat Y;

		public Point (nfloat x, nfloat y)
		{
			X = x;
			Y = y;
		}

		public static implicit operator CGPoint (Point point)
		{
			return new CGPoint (point.X, point.Y);
		}
	}
}
