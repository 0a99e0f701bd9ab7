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

		/// <summary>Clips the current context's drawing to the path; nothing is drawn here.</summary>
		public void AddClip () { }
	}
}
