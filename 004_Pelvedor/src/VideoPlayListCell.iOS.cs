/*
 * Builds a playlist row: Build creates the image, decoration views and a text container with a
 * title and a video count from an IPlayList (empty when it is null), and the setters add each view
 * to BaseView. LayoutSubviews puts the image over the left two thirds and the text container just
 * to its right.
 */
using CoreGraphics;
using System;
using UIKit;

namespace Pelvedor
{
    internal class VideoPlayListCell : Pelvedor.New.DWDoubleListItem
    {
        private DWImageView _imageView;
        private const float LEFTPADDING = 5;
        private const float TOPPADDING = 5;
        private UIView shadowLine;
        private UIView whiteLine;
        private UIView containerView;
        private UIView textcontainerView;
        private UILabel _textLabel;

        public DWImageView ImageView
        {
            set
            {
                _imageView = value;
                this.BaseView.AddSubview(_imageView);
            }
        }

        private UIView ShadowLine
        {
            set
            {
                shadowLine = value;
                this.BaseView.AddSubview(shadowLine);
            }
        }

        private UIView WhiteLine
        {
            set
            {
                whiteLine = value;
                this.BaseView.AddSubview(whiteLine);
            }
        }

        private UIView ContainerView
        {
            set
            {
                containerView = value;
                this.BaseView.AddSubview(containerView);
            }
        }

        private UIView TextContainerView
        {
            set
            {
                textcontainerView = value;
                this.BaseView.AddSubview(textcontainerView);
            }
        }

        public UILabel textLabel
        {
            set
            {
                _textLabel = value;
                this.BaseView.AddSubview(_textLabel);
            }
        }

        public UILabel NrOfVidsLabel
        {
            set
            {
                _nrOfVids = value;
                this.BaseView.AddSubview(_nrOfVids);
            }
        }

        private UILabel _nrOfVids;

        public VideoPlayListCell(UITableViewCellStyle style, Foundation.NSString reuseIdentifier) : base(style, reuseIdentifier)
        {
            Build(null);
        }

        /// <summary>
        /// The row of a playlist entry: its image, title and number of videos.
        /// </summary>
        public VideoPlayListCell(IPlayList item, Foundation.NSIndexPath indexPath, UITableView tableView) : this(item, indexPath, tableView, "VideoPlayListCell", null)
        {
        }

        /// <summary>
        /// As above, with the reuse identifier and, when given, the content view the theme gives
        /// the row's views (laid over the cell's own).
        /// </summary>
        public VideoPlayListCell(IPlayList item, Foundation.NSIndexPath indexPath, UITableView tableView, string reuseIdentifier, UIView contentView) : base(UITableViewCellStyle.Default, reuseIdentifier)
        {
            // With no table, the width falls back to 320; the height falls back to 90 when there
            // is no table or its RowHeight is not positive.
            Frame = new CGRect(0, 0, tableView != null ? tableView.Bounds.Width : 320, tableView != null && tableView.RowHeight > 0 ? tableView.RowHeight : 90);
            // A theme content view is sized to ContentView's current bounds and added on top of
            // it.
            if (contentView != null)
            {
                contentView.Frame = ContentView.Bounds;
                ContentView.AddSubview(contentView);
            }
            Build(item);
        }

        void Build(IPlayList item)
        {
            // The 1 by 1 frame is a placeholder; LayoutSubviews sets the real frame.
            ImageView = new DWImageView(new CGRect(0, 0, 1, 1), item != null ? item.Image : null);
            ContainerView = new UIView();
            ShadowLine = new UIView { BackgroundColor = UIColor.Gray };
            WhiteLine = new UIView { BackgroundColor = UIColor.White };
            TextContainerView = new UIView();
            // The two labels are assigned to their fields, not through the setters, so they end up
            // only inside the text container. For example, 12 playlist items give "12 videos", and
            // a null list gives no text.
            _textLabel = new UILabel { Lines = 2, Text = item != null ? item.Title : null };
            _nrOfVids = new UILabel { Text = item != null && item.PlayListItems != null ? item.PlayListItems.Count + " videos" : null };
            textcontainerView.AddSubviews(_textLabel, _nrOfVids);
        }

        public override void LayoutSubviews()
        {
            base.LayoutSubviews();

   			// For example, bounds of 320 by 90 give an image width of 211.2 and a height of (45 *
   			// 2) - 4 = 86, so the image frame is (4, 2, 203.2, 86).
   			nfloat imageViewWidth =  0.66f * this.Bounds.Width;
			nfloat imageViewHeight = (this.Bounds.Height/2)*2-4;

            _imageView.Frame = new CGRect(4, 2, (float)imageViewWidth - 8, imageViewHeight);

            // The container starts at x 211.2 in that example and sits two title lines plus one
            // count line above y 86; it is 140 wide and as tall as the image.
            textcontainerView.Frame = new CGRect(imageViewWidth, imageViewHeight - _textLabel.Lines * _textLabel.Font.LineHeight - _nrOfVids.Font.LineHeight, 140, imageViewHeight - _imageView.Bounds.Y);
        }
    }
}
