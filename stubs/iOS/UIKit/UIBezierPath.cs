// Stand-in of the iOS SDK: a Bezier path, kept as its CGPath; nothing is drawn.
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public class UIBezierPath : NSObject
	{
		public CGPath CGPath { get; set; } = new CGPath ();

		public static UIBezierPath FromRect (CGRect rect)
		{
			var path = new CGPath ();
			path.MoveToPoint (rect.X, rect.Y);
			path.AddLineToPoint (rect.X + rect.Width, rect.Y);
			path.AddLineToPoint (rect.X + rect.Width, rect.Y + rect.Height);
			path.AddLineToPoint (rect.X, rect.Y + rect.Height);
			path.CloseSubpath ();
			return new UIBezierPath { CGPath = path };
		}

		/// <summary>The rectangle with rounded corners (kept as its rectangle).</summary>
		public static UIBezierPath FromRoundedRect (CGRect rect, nfloat cornerRadius) => FromRect (rect);

		/// <summary>The arc around the center from the start angle to the end angle (radians), kept as its two end points.</summary>
		public static UIBezierPath FromArc (CGPoint center, nfloat radius, nfloat startAngle, nfloat endAngle, bool clockwise)
		{
			var path = new CGPath ();
			path.MoveToPoint (center.X + radius * (nfloat)Math.Cos (startAngle), center.Y + radius * (nfloat)Math.Sin (startAngle));
			path.AddLineToPoint (center.X + radius * (nfloat)Math.Cos (endAngle), center.Y + radius * (nfloat)Math.Sin (endAngle));
			return new UIBezierPath { CGPath = path };
		}

		/// <summary>Clips the current context's drawing to the path; nothing is drawn here.</summary>
		public void AddClip () { }
	}
}
