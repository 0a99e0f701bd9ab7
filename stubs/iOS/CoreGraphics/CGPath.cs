// Stand-in of the iOS SDK: a path, kept as its list of elements; nothing is drawn.
using System;
using System.Collections.Generic;

namespace CoreGraphics
{
	public enum CGPathElementType
	{
		MoveToPoint,
		AddLineToPoint,
		AddQuadCurveToPoint,
		AddCurveToPoint,
		CloseSubpath,
	}

	public struct CGPathElement
	{
		public CGPathElementType Type;
		public CGPoint Point1;
		public CGPoint Point2;
	}

	public class CGPath : IDisposable
	{
		readonly List<CGPathElement> elements = new List<CGPathElement> ();

		public IReadOnlyList<CGPathElement> Elements => elements;
		public bool IsEmpty => elements.Count == 0;
		public CGPoint CurrentPoint { get; private set; }

		void Add (CGPathElementType type, CGPoint p1, CGPoint p2 = default (CGPoint))
		{
			elements.Add (new CGPathElement { Type = type, Point1 = p1, Point2 = p2 });
			CurrentPoint = type == CGPathElementType.AddQuadCurveToPoint ? p2 : p1;
		}

		public void MoveToPoint (nfloat x, nfloat y) => Add (CGPathElementType.MoveToPoint, new CGPoint (x, y));
		public void AddLineToPoint (nfloat x, nfloat y) => Add (CGPathElementType.AddLineToPoint, new CGPoint (x, y));
		public void AddQuadCurveToPoint (nfloat cpx, nfloat cpy, nfloat x, nfloat y) => Add (CGPathElementType.AddQuadCurveToPoint, new CGPoint (cpx, cpy), new CGPoint (x, y));
		public void CloseSubpath () => Add (CGPathElementType.CloseSubpath, CurrentPoint);

		public void AddEllipseInRect (CGRect rect)
		{
			MoveToPoint (rect.GetMaxX (), rect.GetMidY ());
			AddQuadCurveToPoint (rect.GetMaxX (), rect.GetMaxY (), rect.GetMidX (), rect.GetMaxY ());
			AddQuadCurveToPoint (rect.X, rect.GetMaxY (), rect.X, rect.GetMidY ());
			AddQuadCurveToPoint (rect.X, rect.Y, rect.GetMidX (), rect.Y);
			AddQuadCurveToPoint (rect.GetMaxX (), rect.Y, rect.GetMaxX (), rect.GetMidY ());
			CloseSubpath ();
		}

		public void Dispose () { }

		public static CGPath FromRect (CGRect rectangle)
		{
			var path = new CGPath ();
			path.MoveToPoint (rectangle.X, rectangle.Y);
			path.AddLineToPoint (rectangle.GetMaxX (), rectangle.Y);
			path.AddLineToPoint (rectangle.GetMaxX (), rectangle.GetMaxY ());
			path.AddLineToPoint (rectangle.X, rectangle.GetMaxY ());
			path.CloseSubpath ();
			return path;
		}
	}
}
