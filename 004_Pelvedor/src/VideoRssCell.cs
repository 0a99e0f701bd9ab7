/*
 * A video row with duration, likes and views: the constructor builds themed labels and clock and
 * like icons, each setter adding its view to the cell, and LayoutSubviews calls SizeChanged to fit
 * the labels to at most two lines and place everything in a 120-point-wide strip.
 */
using UIKit;
using CoreGraphics;

namespace Pelvedor
{
	internal class VideoRssCell : UITableViewCell
	{
		DWImageView _imageView;
		UILabel _durationLabel;
		UILabel _likesLabel;
		DWImageView _likeIcon;
		UILabel _viewsLabel;
		UIImageView shadeView;
		private DWImageView clockIcon;
		private DWImageView playIcon;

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

		public UILabel LikesLabel {
			set { 
				_likesLabel = value;
				this.AddSubview (_likesLabel);
			}
		}

		public DWImageView LikeIcon {
			set { 
				_likeIcon = value;
				this.AddSubview (value);
			}
		}

		public UILabel ViewsLabel {
			set { 
				_viewsLabel = value;
				this.AddSubview (_viewsLabel);
			}
		}

		public DWImageView ClockIcon {
			set {
				this.clockIcon = value;
				this.AddSubview (this.clockIcon);
			}
		}

		public VideoRssCell (UITableViewCellStyle cellStyle, string reuseidentifier)
			: base (cellStyle, reuseidentifier)
		{
			// Selection is gray, and the play image set below becomes the selected background
			// view.
			SelectionStyle = UITableViewCellSelectionStyle.Gray;

			FontAppearance currentFontAppearance = FontAppearance.Current;
			ColorAppearance currentAppearance = ColorAppearance.Current;

			shadeView = new UIImageView();
			shadeView.BackgroundColor = UIColor.Clear;
			// The shade starts with zero height at y 220; SizeChanged moves it.
			shadeView.Frame = new CGRect(0, 220, 320f, 0);
			shadeView.Image = UIImage.FromBundle(AMPath.Combine("Images","shade.png"));
			this.AddSubview(shadeView);



			DurationLabel = new UILabel()
			{
				Font = currentFontAppearance.SubHeadDateLabel.ToUIFont(),
				TextColor = currentAppearance.SubHeadDateLabel.ToUIColor(),
				AdjustsFontSizeToFitWidth = true
			};
			ViewsLabel = new UILabel()
			{
				Font = currentFontAppearance.SubHeadDateLabel.ToUIFont(),
				TextColor = currentAppearance.SubHeadDateLabel.ToUIColor(),
				AdjustsFontSizeToFitWidth = true
			};

			LikesLabel = new UILabel()
			{
				Font = currentFontAppearance.SubHeadDateLabel.ToUIFont(),
				TextColor = currentAppearance.SubHeadDateLabel.ToUIColor(),
				AdjustsFontSizeToFitWidth = true
			};


			LikeIcon = new DWImageView ();
			_likeIcon.Frame = new CGRect (64f, 2f, 16f, 16f);
			_likeIcon.BackgroundColor = UIColor.Clear;
			_likeIcon.Tint (currentAppearance.SubHeadDateLabel.ToUIColor());
			_likeIcon.Image = UIImage.FromBundle(AMPath.Combine("Images", "Icons", "hbs-favorite.tif"));
			AddSubview(_likeIcon);

			// The ClockIcon setter adds the icon to the cell, so it needs no separate AddSubview.
			ClockIcon = new DWImageView ();
			clockIcon.Frame = new CGRect (12f, 2f, 16f, 16f);
			clockIcon.BackgroundColor = UIColor.Clear;
			clockIcon.Tint (currentAppearance.SubHeadDateLabel.ToUIColor());
			clockIcon.Image = UIImage.FromBundle(AMPath.Combine("Images", "Icons", "icon-time.tif"));

			this.playIcon = new DWImageView () { Image = UIImage.FromFile (AMPath.Combine ("Images", "play.png")) };
			SelectedBackgroundView = this.playIcon;
		}

		public override void LayoutSubviews ()
		{
			base.LayoutSubviews ();
			this.SizeChanged();
		}

		void SizeChanged()
		{
			float y = 0f;
			CGSize titleSize = CGSize.Empty;
			CGSize likesSize = CGSize.Empty;
			CGSize viewsSize = CGSize.Empty;
			// An empty label keeps a zero height, so it takes no space.
			if( !string.IsNullOrEmpty(_durationLabel.Text))
				titleSize = _durationLabel.SetLinesForWidth(100, 2);
			if (!string.IsNullOrEmpty (_likesLabel.Text))
				likesSize = _likesLabel.SetLinesForWidth(120,2);
			if (!string.IsNullOrEmpty (_viewsLabel.Text))
				viewsSize = _viewsLabel.SetLinesForWidth(120, 2);

			// y is 0, so the shade is at y 90 - 40 - 5 = 45, with width 120 and height 45.
			shadeView.Frame = new CGRect(0, y + 90 + -(120 / 3) - 5,  120, 120 / 3 +5 );

			// The duration label starts right after the 16-point clock icon, at x 28, and is 84
			// wide.
			_durationLabel.Frame = new CGRect(12f + this.clockIcon.Bounds.Width , 5, 100f - this.clockIcon.Bounds.Width, titleSize.Height);

			// Likes at x 64 + 16 = 80 and views at x 44 + 16 = 60 are each 40 wide. The like icon
			// moves to x 44 only afterwards, which does not change the bounds width used here.
			_likesLabel.Frame = new CGRect (64 + _likeIcon.Bounds.Width , 5, 120 - (64 + _likeIcon.Bounds.Width), likesSize.Height);
			this.clockIcon.Frame = new CGRect (12f, 2f, 16f, 16f);

			_viewsLabel.Frame = new CGRect (44 + _likeIcon.Bounds.Width , 5, 120- (64 + _likeIcon.Bounds.Width), viewsSize.Height);
			_likeIcon.Frame = new CGRect (44f, 2f, 16f, 16f);
		}
	}
}
