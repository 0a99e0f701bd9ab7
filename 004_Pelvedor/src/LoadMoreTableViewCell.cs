/*
 * Cell whose look is chosen on every layout pass. With empty text it shows a centred red label
 * with a spinning indicator over it; otherwise it shows a faded, left-aligned grey label and hides
 * the indicator. Both constructors create the indicator, and callers start or stop it.
 */
using CoreGraphics;
using System;
using UIKit;

namespace Pelvedor
{
	class LoadMoreTableViewCell : UITableViewCell
	{
		UIActivityIndicatorView activityIndicator;

		public LoadMoreTableViewCell (IntPtr ptr) : base (ptr)
		{
			createControls ();
		}

		public LoadMoreTableViewCell (UITableViewCellStyle style, string id) : base (style, id)
		{
			createControls ();
		}

		internal void StartActivityIndicator ()
		{
			activityIndicator.StartAnimating ();
		}

		internal void StopActivityIndicator ()
		{
			activityIndicator.StopAnimating ();
		}

		public override void LayoutSubviews ()
		{
			base.LayoutSubviews ();
			if (TextLabel.Text == String.Empty) {
				activityIndicator.Hidden = false;
				TextLabel.ClipsToBounds = true;
				TextLabel.BackgroundColor = UIColor.Red;
				TextLabel.TextColor = UIColor.White;
				TextLabel.TextAlignment = UITextAlignment.Center;
				// The label is 200 wide and starts 50 left of the background's centre, one point
				// shorter than the background; a 320-wide background gives x = 110.
				TextLabel.Frame = new CGRect (BackgroundView.Frame.Width / 2 - 50, 0, 200, BackgroundView.Frame.Height - 1);
				var ind = activityIndicator.Frame;
				// Centres the indicator inside the label: a 43-high label and a 20-high indicator
				// give a top offset of 11.5.
				ind.Y = TextLabel.Frame.Top + (TextLabel.Frame.Height - ind.Height) / 2;
				ind.X = TextLabel.Frame.Left + (TextLabel.Frame.Width - ind.Width) / 2;
				activityIndicator.Frame = ind;
			} else {
				TextLabel.SizeToFit ();
				activityIndicator.Hidden = true;
				TextLabel.TextColor = UIColor.LightGray;
				TextLabel.Alpha = 0.6f;
				TextLabel.TextAlignment = UITextAlignment.Left;
				var frame = TextLabel.Frame;
				// Fixed 16-point left inset, applied after SizeToFit has set the width.
				frame.X = 16;
				TextLabel.Frame = frame;
			}
		}

		void createControls ()
		{
			activityIndicator = new UIActivityIndicatorView (UIActivityIndicatorViewStyle.White);
			// Starting frame only; LayoutSubviews moves the indicator when the text is empty.
			activityIndicator.Frame = new CGRect (50 - 20, 50 - 20, 20, 20);
			ImageView.Frame = new CGRect (0, 0, 0, 0);
			ContentView.Add (activityIndicator);
		}
	}
}
