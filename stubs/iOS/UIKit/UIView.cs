// Stand-in of the iOS SDK: a view that keeps its geometry, look and place in the view tree; nothing is drawn.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public class UIView : UIResponder, IEnumerable<UIView>
	{
		readonly List<UIView> subviews = new List<UIView> ();
		CGRect frame;
		CGRect bounds;

		public UIView () { }
		public UIView (NSCoder coder) : base (coder) { }
		public UIView (CGRect frame) { Frame = frame; }

		public virtual CGRect Frame {
			get => frame;
			set {
				frame = value;
				bounds = new CGRect (bounds.X, bounds.Y, value.Width, value.Height);
			}
		}

		public virtual CGRect Bounds {
			get => bounds;
			set {
				bounds = value;
				frame = new CGRect (frame.GetMidX () - value.Width / 2, frame.GetMidY () - value.Height / 2, value.Width, value.Height);
			}
		}

		public virtual CGPoint Center {
			get => new CGPoint (frame.GetMidX (), frame.GetMidY ());
			set => frame = new CGRect (value.X - frame.Width / 2, value.Y - frame.Height / 2, frame.Width, frame.Height);
		}

		public virtual bool Hidden { get; set; }
		public virtual nfloat Alpha { get; set; } = 1;
		public virtual UIColor BackgroundColor { get; set; }
		public virtual nint Tag { get; set; }
		public virtual bool UserInteractionEnabled { get; set; } = true;
		public virtual bool ClipsToBounds { get; set; }
		public virtual UIView Superview { get; private set; }
		public virtual UIView [] Subviews => subviews.ToArray ();
		public bool NeedsDisplay { get; private set; }

		public virtual void AddSubview (UIView view)
		{
			if (view == null || view == this)
				return;
			view.RemoveFromSuperview ();
			subviews.Add (view);
			view.Superview = this;
		}

		public void Add (UIView view) => AddSubview (view);

		public virtual void RemoveFromSuperview ()
		{
			Superview?.subviews.Remove (this);
			Superview = null;
		}

		public virtual void SetNeedsDisplay () => NeedsDisplay = true;
		public virtual void SetNeedsLayout () { }
		public virtual void LayoutSubviews () { }
		public virtual void Draw (CGRect rect) => NeedsDisplay = false;

		public IEnumerator<UIView> GetEnumerator () => subviews.GetEnumerator ();
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator () => subviews.GetEnumerator ();

		protected override void Dispose (bool disposing)
		{
			base.Dispose (disposing);
		}
	}
}
