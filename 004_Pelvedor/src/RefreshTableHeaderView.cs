/*
 * Draws a pull-to-refresh header with a status label, a date label, an arrow and a spinner. The
 * Style flags pick its size and parts: with PULL_TO_RELOAD_ENABLED it is 52 points high at y -52,
 * above a table's content, and otherwise it is 0 high. A style exactly equal to ALWAYS_ON builds
 * no subviews at all. SetStatus moves between the pull, release and loading looks, taking its text
 * from the three text properties, which need to be set before their status is shown.
 */
using System;
using System.Drawing;
using UIKit;
using CoreAnimation;
using CoreGraphics;
using Foundation;

namespace Pelvedor
{
	class RefreshTableHeaderView : UIView
	{
		/// <summary>
		/// What the header shows: the pull-to-reload strip, the date of the last update, or neither.
		/// </summary>
		[Flags]
		public enum Style
		{
			PULL_TO_RELOAD_ENABLED = 1,
			DATE_TIME = 2,
			ALWAYS_ON = 4
		}

		public enum RefreshStatus
		{
			/// <summary>
			/// ReleaseToReloadStatus is 0, so it is currentStatus's value until SetStatus first
			/// runs.
			/// </summary>
			ReleaseToReloadStatus = 0,
			PullToReloadStatus,
			LoadingStatus
		}

		public UILabel lastUpdatedLabel;
		public UILabel statusLabel;
		private UIImageView arrowImageView;
		private UIActivityIndicatorView activityView;

		private string _loadingText;
		private string _pullToReloadText;
		private string _releaseToReloadText;

		private RefreshStatus currentStatus;

		/// <summary>
		/// True after FlipImageAnimated(true), when the arrow has been turned half a circle.
		/// </summary>
		public bool isFlipped;

		private static string arrowColor;
		/// <summary>
		/// Loaded once and shared by every header.
		/// </summary>
		private static UIImage arrowImage;

		private Style style;

		#region Public proterties
		public UIImage UpdateImage
		{
			set { this.arrowImageView.Image = value; }
		}

		public string LoadingText
		{
			set { this._loadingText = value; }
		}

		/// <summary>
		/// Unlike the other two text setters, this one also writes the label at once, which matters
		/// because the constructor shows the pull status while its text is still null.
		/// </summary>
		public string PullToReloadText
		{
			set
			{
				this._pullToReloadText = value;
				this.statusLabel.Text = value;
			}
		}

		public string ReleaseToReloadText
		{
			set
			{
				this._releaseToReloadText = value;
			}
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			// The null checks cover the ALWAYS_ON case, where no subviews were built.
			if (disposing) { //dispose managed state (managed objects). 
				if (this.lastUpdatedLabel != null) {
					this.lastUpdatedLabel.Dispose ();
				}
				if (this.statusLabel != null) {
					this.statusLabel.Dispose ();
				}
				if (this.arrowImageView != null) {
					this.arrowImageView.Dispose ();
				}
				if (this.activityView != null) {
					this.activityView.Dispose ();
				}
			}

			base.Dispose (disposing);
		}

		public void SetArrowImageWithColor(UIColor color)
		{
		}

		/// <summary>
		/// Style 3 (pull and date) gives the frame (0, -52, 320, 52); style 2 gives (0, 0, 320, 0).
		/// </summary>
		public RefreshTableHeaderView(Style style)
			: base(new CGRect(0.0f, 0.0f - (float)((style & Style.PULL_TO_RELOAD_ENABLED) == Style.PULL_TO_RELOAD_ENABLED ? 52.0f : 0.0f), 320.0f, 
				(style & Style.PULL_TO_RELOAD_ENABLED) == Style.PULL_TO_RELOAD_ENABLED ? 52.0f : 0.0f))
		{
			this.style = style;

			// Only the exact value ALWAYS_ON skips this; ALWAYS_ON combined with another flag,
			// such as 6, still builds every subview.
			if (style != Style.ALWAYS_ON) {
				this.BackgroundColor = UIColor.FromRGB (226.0f / 255.0f, 231.0f / 255.0f, 237.0f / 255.0f);

				this.lastUpdatedLabel = new UILabel (); 
				this.lastUpdatedLabel.AutoresizingMask = UIViewAutoresizing.FlexibleWidth | UIViewAutoresizing.FlexibleTopMargin;
				this.lastUpdatedLabel.Font = UIFont.SystemFontOfSize (12.0f);
				this.lastUpdatedLabel.TextColor = UIColor.FromRGB (87.0f / 255.0f, 108.0f / 255.0f, 137.0f / 255.0f);
				this.lastUpdatedLabel.ShadowColor = UIColor.FromRGBA (1.0f, 1.0f, 1.0f, 0.7f); 
				this.lastUpdatedLabel.ShadowOffset = new CGSize (0.0f, 1.0f);
				this.lastUpdatedLabel.BackgroundColor = UIColor.Clear;
				this.lastUpdatedLabel.TextAlignment = UITextAlignment.Center;

				this.statusLabel = new UILabel (); 
				this.statusLabel.AutoresizingMask = UIViewAutoresizing.FlexibleWidth | UIViewAutoresizing.FlexibleTopMargin;
				this.statusLabel.Font = UIFont.BoldSystemFontOfSize (13.0f);
				this.statusLabel.TextColor = UIColor.FromRGB (87.0f / 255.0f, 108.0f / 255.0f, 137.0f / 255.0f);
				this.statusLabel.ShadowColor = UIColor.FromRGBA (1.0f, 1.0f, 1.0f, 0.7f); 
				this.statusLabel.ShadowOffset = new CGSize (0, 1); 
				this.statusLabel.BackgroundColor = UIColor.Clear; 
				this.statusLabel.TextAlignment = UITextAlignment.Center;

				if (RefreshTableHeaderView.arrowImage == null) {
					RefreshTableHeaderView.arrowImage = UIImage.FromFile ("Images/RefreshTableHeader/red_arrow_down.png");
				}

				if (!String.IsNullOrEmpty ("Images/RefreshTableHeader/Global_ArrowDown.png")) {
					this.arrowImageView = new UIImageView (RefreshTableHeaderView.arrowImage); 
				} else {
					this.arrowImageView = new UIImageView (arrowImage); 
				}
				// With a 52-point header the arrow starts 9 points down and the spinner 14; with a
				// 0-point header both start above the view.
				this.arrowImageView.Frame = new CGRect(0, this.Frame.Size.Height - 43.0f, 45.0f, 60.0f);
				this.arrowImageView.AutoresizingMask = UIViewAutoresizing.FlexibleWidth | UIViewAutoresizing.FlexibleTopMargin;

				this.activityView = new UIActivityIndicatorView (UIActivityIndicatorViewStyle.Gray); 
				this.activityView.Frame = new CGRect (25.0f, Frame.Size.Height - 38.0f, 20.0f, 20.0f); 
				this.activityView.AutoresizingMask = UIViewAutoresizing.FlexibleWidth | UIViewAutoresizing.FlexibleTopMargin;                  

				this.AddSubview (lastUpdatedLabel);
				this.AddSubview (statusLabel); 
				this.AddSubview (arrowImageView); 
				this.AddSubview (activityView);

				if ((style & Style.DATE_TIME) == Style.DATE_TIME) {
					// DateTime.Today carries midnight, so the label shows today's date with a
					// midnight time in the current culture's short formats.
					this.SetRefreshDate (date: DateTime.Today);
				} else {
					this.lastUpdatedLabel.Hidden = true;
				}

				this.SetStatus (RefreshStatus.PullToReloadStatus);
			}
		}

		/// <summary>
		/// Pull and release show the date label only for DATE_TIME styles and turn the arrow.
		/// Loading hides the arrow and the date label and starts the spinner, but leaves the
		/// arrow's rotation and isFlipped as they were.
		/// </summary>
		public void SetStatus(RefreshStatus status)
		{
			switch (status) {
			case RefreshStatus.PullToReloadStatus:
				statusLabel.Text = _pullToReloadText;
				arrowImageView.Hidden = false;
				lastUpdatedLabel.Hidden = !style.HasFlag (Style.DATE_TIME);
				activityView.StopAnimating ();
				FlipImageAnimated (false);
				break;
			case RefreshStatus.ReleaseToReloadStatus:
				statusLabel.Text = _releaseToReloadText;
				arrowImageView.Hidden = false;
				lastUpdatedLabel.Hidden = !style.HasFlag (Style.DATE_TIME);
				activityView.StopAnimating ();
				FlipImageAnimated (true);
				break;
			case RefreshStatus.LoadingStatus:
				statusLabel.Text = _loadingText;
				arrowImageView.Hidden = true;
				lastUpdatedLabel.Hidden = true;
				activityView.StartAnimating ();
				break;
			}
			currentStatus = status;
		}

		/// <summary>
		/// Shows the release text without turning the arrow or changing currentStatus.
		/// </summary>
		public void SetStatusInDeLabel()
		{
			statusLabel.Text = _releaseToReloadText;
		}

		/********************************/
		/******Is Loading********/
		/********************************/
		#region "Toggle Activity View"
		public void ToggleActivityView()
		{
			// The toggle direction is read from the spinner itself, not from currentStatus.
			if (activityView.IsAnimating) {
				activityView.StopAnimating ();
				arrowImageView.Hidden = false;
			} else {
				activityView.StartAnimating ();
				arrowImageView.Hidden = true;
			}
		}
		#endregion

		/********************************/
		/******Update Date And Time************/
		/********************************/
		#region "Refresh Date And Time"
		public void SetRefreshDate(DateTime date)
		{
			lastUpdatedLabel.Text = string.Format ("Last Updated: {0} {1}", 
				date.ToShortDateString (), date.ToShortTimeString ());
		}
		#endregion

		/********************************/
		/****Animation Functions*********/
		/********************************/
		#region "Animation Functions"
		public void FlipImageAnimated(bool animated)
		{
			if (animated) {
				UIView.BeginAnimations (null); 
				UIView.SetAnimationCurve (UIViewAnimationCurve.Linear);
				UIView.SetAnimationDuration (0.2); 
			}

			arrowImageView.Layer.Transform = CATransform3D.MakeRotation (
				animated ? 
				(float)Math.PI : 
				(float)(Math.PI * 2.0f), 0.0f, 0.0f, 1.0f);

			if (animated) {
				UIView.CommitAnimations (); 
			}

			isFlipped = animated;
		}
		#endregion
	}
}
