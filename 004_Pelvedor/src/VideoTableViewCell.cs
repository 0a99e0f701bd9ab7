/*
 * A video list row with its own name, time, date and views labels: TextLabel and DetailTextLabel
 * return nameLabel and dateLabel, the constructor themes every view, and LayoutSubviews measures
 * the title with a hidden two-line label to place the time and date lines below it.
 */
using System;
using UIKit;
using CoreGraphics;
using System.Drawing;
using Foundation;

namespace Pelvedor
{
    [Foundation.Preserve(AllMembers = true)]
	internal class VideoTableViewCell : UITableViewCell, ICellHeight
	{
		DWImageView _imageView;
		internal UILabel nameLabel;
		internal UILabel timeLabel;
		internal UILabel dateLabel;
		internal UILabel viewsLabel;

		/// <summary>
		/// Never added to the view tree; it is used only to measure the title.
		/// </summary>
		private UILabel dummy=new UILabel();
		private LayoutTemplate template = new LayoutTemplate ();

		internal DWImageView ImageView{ 
			set { 
				_imageView = value;
				this.AddSubview (_imageView);
			}
		}
			
		public UILabel ProductionTimeLabel {
			set { 
				this.timeLabel = value;
				this.AddSubview (this.timeLabel);
			}
		}
			
		public UILabel ViewsTextLabel {
			set { 
				this.viewsLabel = value;
				this.AddSubview (this.viewsLabel);
			}
		}

		public LayoutTemplate Template {
			get {
				return this.template;
			}
		}

		/// <summary>
		/// Anything reading TextLabel, including the constructor's font copy to dummy, gets
		/// nameLabel, so nameLabel must exist before that read.
		/// </summary>
		public override UILabel TextLabel {
			get {
				return this.nameLabel;
			}
		}

		public override UILabel DetailTextLabel {
			get {
				return this.dateLabel;
			}
		}

		public VideoTableViewCell (UITableViewCellStyle style, string identifier)
			: base (style, identifier)
		{
			SelectionStyle = UITableViewCellSelectionStyle.Gray;

			this.BackgroundColor = ColorAppearance.Current.ChannelVideosCell.ToUIColor ();

			FontAppearance currentFontAppearance = FontAppearance.Current;
			ColorAppearance currentAppearance = ColorAppearance.Current;

			// A zero-size container is used as SelectedBackgroundView; the labels are added to
			// the cell itself.
			var tmpContainer = new UIView (new CGRect (0f, 0f, 0f, 0f));
			tmpContainer.BackgroundColor = currentAppearance.ChannelVideosCell.ToUIColor ();

			// Padding comes from the new LayoutTemplate. The 75 by 50 frame is reset in
			// LayoutSubviews.
			ImageView = new DWImageView (new CGRect (Template.Padding.Left, Template.Padding.Top * 0.5f, 65f + 10f, 50f));
			_imageView.BackgroundColor = currentAppearance.ChannelVideosPlayButton.ToUIColor ();
			_imageView.Image = UIImage.FromBundle (AMPath.Combine ("Images", "processor.png"));

			nameLabel = new UILabel ();
			nameLabel.TextColor=currentAppearance.ChannelVideosTitle.ToUIColor();
			nameLabel.Font=currentFontAppearance.ChannelVideosTitleGrid.ToUIFont();
			nameLabel.Lines = 2;

			this.AddSubview (nameLabel);

			timeLabel = new UILabel ();
			timeLabel.Font = currentFontAppearance.ChannelVideosCellDate.ToUIFont ();
			timeLabel.TextAlignment = UITextAlignment.Left;
			timeLabel.TextColor = currentAppearance.ChannelVideosCellDate.ToUIColor ();
			timeLabel.AdjustsFontSizeToFitWidth = true;
			timeLabel.Lines = 1;

			this.AddSubview (timeLabel);

			dateLabel = new UILabel ();
			dateLabel.TextAlignment = UITextAlignment.Right;
			dateLabel.Font = currentFontAppearance.ChannelVideosCellDate.ToUIFont ();
			dateLabel.AdjustsFontSizeToFitWidth = true;
			dateLabel.TextColor = currentAppearance.ChannelVideosCellDate.ToUIColor ();
			dateLabel.Lines = 1;

			this.AddSubview (dateLabel);

			viewsLabel = new UILabel ();
			viewsLabel.Font = currentFontAppearance.ChannelVideosCellDate.ToUIFont ();
			viewsLabel.TextAlignment = UITextAlignment.Left;
			viewsLabel.TextColor = currentAppearance.ChannelVideosCellDate.ToUIColor ();
			viewsLabel.AdjustsFontSizeToFitWidth = true;
			viewsLabel.Lines = 1;

			this.AddSubview (viewsLabel);

			// This must follow the creation of nameLabel, because TextLabel returns that label.
			dummy.Font = TextLabel.Font;
			dummy.Lines = 2;

			var donkerVak = new DWImageView ();
			donkerVak.BackgroundColor = ColorAppearance.Current.GridVideoCellShade.ToUIColor ();
			_imageView.Add (donkerVak);
			var icon = new DWImageView (new CGRect(5, 33, 16, 16 ) );
			icon.BackgroundColor = UIColor.Clear;
			icon.Image = UIImage.FromBundle (AMPath.Combine ("Images", "Icons", "icon-time.tif"));
			icon.Tint (ColorAppearance.Current.ChannelVideosCellDate.ToUIColor ());
			donkerVak.Add (icon);

			// A zero-size container in the cell colour is the selected background view.
			SelectedBackgroundView=tmpContainer;
		}

		public override void LayoutSubviews ()
		{
			base.LayoutSubviews ();

			// For example, 320 by 80 gives an image width of 105.6 and a height of 79, so the
			// image frame is (4, 2, 97.6, 79) and each text line is 194.4 wide.
			nfloat imageViewWidth =  0.33f * this.Bounds.Width;
			nfloat imageViewHeight = (this.Bounds.Height/2)*2-1;

			this._imageView.Frame = new CGRect(4, 2, imageViewWidth - 8, imageViewHeight);

			dummy.Text = TextLabel.Text;
			// The title is measured 72 points narrower than the cell. A 34-point title puts the
			// time at y 41 and the date at y 63; the views label sits at y 79 - 25 = 54 in that
			// example.
			CGSize titlesize = dummy.SizeThatFits(new CGSize(Bounds.Size.Width-72, 1000f));

			TextLabel.Frame = new CGRect (70, 9, Bounds.Width - (imageViewWidth + 20), 2 * dummy.Font.LineHeight );
			timeLabel.Frame = new CGRect (70f, titlesize.Height+7, Bounds.Width - (imageViewWidth + 20), 16);
			DetailTextLabel.Frame = new CGRect (70f, titlesize.Height + 29, Bounds.Width - (imageViewWidth + 20), 16);
			viewsLabel.Frame = new CGRect (80,imageViewHeight - 25,  Bounds.Width-90, 16);
		}
	}
}
