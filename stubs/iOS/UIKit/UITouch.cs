// Stand-in of the iOS SDK: one finger on the screen, with its current and previous location in its view.
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public class UITouch : NSObject
	{
		readonly CGPoint location;
		readonly CGPoint previous;

		public UITouch (UIView view, CGPoint location) : this (view, location, location) { }

		public UITouch (UIView view, CGPoint location, CGPoint previousLocation)
		{
			View = view;
			this.location = location;
			previous = previousLocation;
		}

		public virtual UIView View { get; }
		public virtual nint TapCount { get; set; } = 1;

		public virtual CGPoint LocationInView (UIView view) => Convert (location, view);
		public virtual CGPoint PreviousLocationInView (UIView view) => Convert (previous, view);

		CGPoint Convert (CGPoint p, UIView to)
		{
			if (to == null || to == View)
				return p;
			var a = Origin (View);
			var b = Origin (to);
			return new CGPoint (p.X + a.X - b.X, p.Y + a.Y - b.Y);
		}

		static CGPoint Origin (UIView v)
		{
			nfloat x = 0, y = 0;
			for (; v != null; v = v.Superview) {
				x += v.Frame.X - v.Bounds.X;
				y += v.Frame.Y - v.Bounds.Y;
			}
			return new CGPoint (x, y);
		}
	}
}
