/*
 * A video shelf row: a title strip with a themed background, a one-point top line and the duration
 * label sits near y 120, and a clock icon is kept in a clear shade view. LayoutSubviews calls
 * SizeChanged to fit the label and place the strip.
 */
using UIKit;
using CoreGraphics;

namespace Pelvedor
{
	internal class VideoShelfCell : UITableViewCell
	{
		DWImageView _imageView;
		DWImageView _bgContainer;
		UILabel _durationLabel;
		UIView titleContainer;
		UIView  lineView;
		UIImageView shadeView;

		private DWImageView clockIcon;
		private DWImageView playIcon;

		public DWImageView bgContainer {
			set { 
				_bgContainer = value;
				this.AddSubview (_bgContainer);
			}
		}

		public DWImageView previewImage {
			set { 
				_imageView = value;
				this.AddSubview (_imageView);
			}
		}

		public UILabel  DurationLabel {
			set { 
				_durationLabel = value;
				this.AddSubview (_durationLabel);
			}
		}

		public DWImageView ClockIcon {
			get {
				return this.clockIcon;
			}
		}

		public VideoShelfCell (UITableViewCellStyle cellStyle, string reuseidentifier)
			: base (cellStyle, reuseidentifier)
		{
			FontAppearance currentFontAppearance = FontAppearance.Current;
			ColorAppearance currentAppearance = ColorAppearance.Current;

			shadeView = new UIImageView();
			shadeView.BackgroundColor = UIColor.Clear;
			shadeView.Frame = new CGRect(0, 220, 320f, 0);
			AddSubview(shadeView);

			titleContainer = new UIView ();
			UIView textBackground = new UIView ();
			textBackground.BackgroundColor = currentAppearance.ChannelVideosTitleColor.ToUIColor ();
			titleContainer.Add (textBackground);
			AddSubview(titleContainer);

			lineView = new UIView ();
			lineView.BackgroundColor = currentAppearance.LineStroke.ToUIColor ();
			lineView.BadaboemA ();


			DurationLabel = new UILabel();
			_durationLabel.Font = currentFontAppearance.SubHeadDateLabel.ToUIFont();
			_durationLabel.TextColor = currentAppearance.SubHeadDateLabel.ToUIColor();
			_durationLabel.AdjustsFontSizeToFitWidth = true;
			titleContainer.Add (_durationLabel);

			this.clockIcon = new DWImageView ();
			clockIcon.Frame = new CGRect (12f, 2f, 16f, 16f);
			clockIcon.BackgroundColor = UIColor.Clear;
			clockIcon.Tint (UIColor.White);
			clockIcon.Image = UIImage.FromBundle(AMPath.Combine("Images", "Icons", "icon-time.tif"));
			// The clock icon is a child of shadeView, not of the title strip.
			shadeView.Add (clockIcon);

			this.playIcon = new DWImageView () { Image = UIImage.FromFile (AMPath.Combine ("Images", "play.png")) };
			SelectedBackgroundView = this.playIcon;
		}

		void SizeChanged()
		{
			CGSize titleSize = CGSize.Empty;
			if( !string.IsNullOrEmpty(_durationLabel.Text))
				titleSize = _durationLabel.SetLinesForWidth(275, 2);

			// For example, a 34-point label gives a strip at y 78 with height 46, so its bottom is
			// at y 124.
			titleContainer.Frame = new CGRect (0, 120 - titleSize.Height - 8, 320f, titleSize.Height + 12);
			lineView.Frame = new CGRect (0, -1, titleContainer.Bounds.Width, 1);
			// Subviews[0] is textBackground, the strip's first child, resized to fill the strip.
			// Adding lineView on every layout keeps a single copy in the same parent.
			titleContainer.Subviews[0].Frame = titleContainer.Bounds;
			titleContainer.Add (lineView);

			// Inside the strip, the label starts at x 42 and y 8.
			_durationLabel.Frame = new CGRect(37f + 5, 8, 278f, titleSize.Height);
		}

		/// <summary>
		/// SizeChanged is called from here.
		/// </summary>
		public override void LayoutSubviews ()
		{
			base.LayoutSubviews ();
			SizeChanged ();
		}
	}

}
