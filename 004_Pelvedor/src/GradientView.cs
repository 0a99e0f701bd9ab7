/*
 * Draws a vertical linear gradient from a start color at the top to an end color at the bottom.
 * Setting either color marks the view for redraw. Start and End are the stop locations, 0 and 1 by
 * default.
 */
using System;
using UIKit;
using CoreGraphics;

namespace Pelvedor {
	public class GradientView : UIView {
		private UIColor start = UIColor.White;
		private UIColor end = UIColor.Black;

		public nfloat Start = (nfloat)0.0;
		public nfloat End = (nfloat)1.0;

		public GradientView (IntPtr ptr) : base(ptr) {}
		public GradientView (CGRect rect) : base(rect) {
			BackgroundColor = UIColor.Clear;
		}

		public UIColor StartColor {
			set { start = value; SetNeedsDisplay(); }
		}

		public UIColor EndColor {
			set { end = value; SetNeedsDisplay(); }
		}

		public override void Draw(CGRect rect) {
			base.Draw(rect);

			// Both colors are checked before drawing; setting either to null makes Draw throw.
			if(start == null) {
				throw new Exception("start should not be null!");
			}
			if(end == null) {
				throw new Exception("end should not be null!");
			}

			var context = UIGraphics.GetCurrentContext();
			// Saving and restoring the state keeps the gradient drawing from leaking into later
			// drawing.
			context.SaveState();

			var colorspace = CGColorSpace.CreateDeviceRGB();
			var gradient = new CGGradient(colorspace,
				new[] { start.CGColor, end.CGColor },
				new[] { Start, End });

			// The gradient spans Frame.Height, not rect, so a partial redraw still uses the whole
			// view's gradient. With options 0, Core Graphics leaves the area outside the Start to
			// End stops unpainted.
			context.DrawLinearGradient(gradient, new CGPoint(0, 0), new CGPoint(0, Frame.Height), 0);
			context.RestoreState();
		}
	}
}
