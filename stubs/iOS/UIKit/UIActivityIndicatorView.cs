// Stand-in of the iOS SDK: a spinner; it keeps whether it is spinning, and hides when stopped if asked to.
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public class UIActivityIndicatorView : UIView
	{
		bool animating;

		public UIActivityIndicatorView () : this (UIActivityIndicatorViewStyle.White) { }
		public UIActivityIndicatorView (CGRect frame) : base (frame) { Hidden = HidesWhenStopped; }
		public UIActivityIndicatorView (UIActivityIndicatorViewStyle style) : base (new CGRect (0, 0, style == UIActivityIndicatorViewStyle.WhiteLarge ? 37 : 20, style == UIActivityIndicatorViewStyle.WhiteLarge ? 37 : 20))
		{
			ActivityIndicatorViewStyle = style;
			Hidden = HidesWhenStopped;
		}
		public UIActivityIndicatorView (NSCoder coder) : base (coder) { }
		protected internal UIActivityIndicatorView (IntPtr handle) : base (handle) { }

		public virtual UIActivityIndicatorViewStyle ActivityIndicatorViewStyle { get; set; }
		public virtual UIColor Color { get; set; }
		public virtual bool HidesWhenStopped { get; set; } = true;
		public virtual bool IsAnimating => animating;

		public virtual void StartAnimating ()
		{
			animating = true;
			Hidden = false;
		}

		public virtual void StopAnimating ()
		{
			animating = false;
			if (HidesWhenStopped)
				Hidden = true;
		}
	}
}
