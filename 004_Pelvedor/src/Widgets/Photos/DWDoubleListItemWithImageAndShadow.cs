/*
 * A photo row view that extends DWDoubleListItemWithImage with a date label, an additional-info
 * label, a tinted frame image and a faint overlay above the photo. The BindHolder override reuses
 * the labels it already has or creates them. It rebuilds the frame and overlay views on every
 * bind, removing the previous ones. LayoutSubviews then stacks the date, title and additional-info
 * labels from the text origin and size that TextLayout reports, following the hideDate and
 * showAdditionalInfo flags. Setting either flag through its property runs PerformLayout at once
 * with the current frame size.
 */
using Pelvedor.New;
using CoreGraphics;
using UIKit;
using System;
using System.Linq;
using System.Drawing;

namespace Pelvedor.Widgets.Photos
{
    class DWDoubleListItemWithImageAndShadow : DWDoubleListItemWithImage
    {
        static UIImage placeholder = U.GetImage("Photo_placeholder");
        UIView _ShadeView;
        DWImageView _KaderView;
        UILabel _DatumLabel;
        UILabel _AdditionalInfoLabel;
        DWImageView _overlayView;

        /// <summary>
        /// Builds the holder right away from the current frame size, so the subviews exist before
        /// the cell is first used.
        /// </summary>
        public DWDoubleListItemWithImageAndShadow(UITableViewCellStyle style, Foundation.NSString reuseIdentifier) : base(style, reuseIdentifier)
        {
            BuildHolder(Frame.Size, 0);
        }

        internal DWDoubleListItemWithImageAndShadow(object item, CGSize size, int infoHeight) : base(item, size, infoHeight)
        {
        }

        public UIView ShadeView
        {
            get
            {
                return _ShadeView;
            }
            private set
            {
                _ShadeView = value;
            }
        }

        public DWImageView KaderView
        {
            get { return _KaderView; }
            private set { _KaderView = value; }
        }

        /// <summary>
        ///  The UILabel used to display a Datum of the media.
        /// </summary>
		public UILabel DatumLabel
        {
            get { return _DatumLabel; }
            // The setter reads the label's font size into normalTitleFontSize, so assigning null
            // throws here.
            set
            {
                _DatumLabel = value;
                normalTitleFontSize = (float)value.Font.PointSize;
            }
        }

        /// <summary>
        ///  The UILabel used to display additional information of the media.
        /// </summary>
        public UILabel AdditionalInfoLabel
        {
            get { return _AdditionalInfoLabel; }
            // Same pattern as DatumLabel, except the font size goes into normalSubTitleFontSize. A
            // null value also throws.
            set
            {
                _AdditionalInfoLabel = value;
                normalSubTitleFontSize = (float)value.Font.PointSize;
            }
        }

        /// <summary>
        ///  The additional information is only displayed when ShowAdditionalInformation is set to true.
        /// </summary>
		public bool ShowAdditionalInfo
        {
            // Write-only. Because the view is laid out again immediately, callers can change it
            // after construction, as the list controllers do right after creating a row.
            set
            {
                showAdditionalInfo = value;
                PerformLayout(new CGSize(Frame.Width, Frame.Height));
            }
        }

        bool hideDate;

        internal bool HideDate
        {
            // Write-only, and it relays out immediately like ShowAdditionalInfo. LayoutSubviews
            // uses it to give the date zero height and keep it hidden.
            set
            {
                hideDate = value;
                PerformLayout(new CGSize(Frame.Width, Frame.Height));
            }
        }


       void SizeChanged(AMSize obj)
        {
            CGRect newFrameText = new CGRect(0, 0, widgetSize.Width, 50); //Datum
            DatumLabel.Frame = newFrameText;
            CGRect newFrameTopHeadingLabel = new CGRect(0, 0, widgetSize.Width, 30);   //Titel
            TitleLabel.Frame = newFrameTopHeadingLabel;
            CGRect newFrameSubheadingLabel = new CGRect(0, 0, widgetSize.Width, 40); //Informatie
            AdditionalInfoLabel.Frame = newFrameSubheadingLabel;
        }

        protected override void BindHolder(LayoutTemplate layout)
        {
            // The base bind runs first because ImageView, TitleLabel and CellColor are used below.
            base.BindHolder(layout);

            ImageView.Layer.BorderColor = UIColor.White.CGColor;
            ImageView.Layer.BorderWidth = 5;

            // The ?? keeps an existing label across binds, so only its styling and frame are
            // applied again.
            DatumLabel = DatumLabel ?? U.CreateWidgetTitleLabel(20, FontWeight.LIGHT, false);
            DatumLabel.TextColor = UIColor.FromWhiteAlpha(0.2f, 1);
            DatumLabel.AdjustHeightToFit(widgetSize.Width);
            DatumLabel.Frame = new CGRect(0, 0, widgetSize.Width, 50); 
            AddSubview(DatumLabel);

            TitleLabel.FadeIn(0.2f);
           
            AdditionalInfoLabel = AdditionalInfoLabel ?? U.CreateWidgetDescriptionLabel(14);
            AdditionalInfoLabel.TextAlignment = UITextAlignment.Left;
            // It starts at y = widgetSize.Height, below the widget area, until LayoutSubviews
            // moves it under the title. It shows at most two lines and clips the rest.
            AdditionalInfoLabel.Frame = new CGRect(0, widgetSize.Height, widgetSize.Width, 40);
            AdditionalInfoLabel.AdjustHeightToFit(widgetSize.Width);
            AdditionalInfoLabel.NumberOfLines = 2;
            AdditionalInfoLabel.LineBreakMode = UILineBreakMode.Clip;

            AddSubview(AdditionalInfoLabel);

            // The brightness is raised to at least 0.8, which keeps the factor between 0 and 0.2.
            // For example, brightness 0.5 gives 1 - 0.8 = 0.2, and brightness 0.9 gives 0.1.
            var colorFac = (float)(1 - Math.Max(CellColor.GetBrightness(), 0.8f));
            // The previous frame view is removed so that binding again does not stack copies on
            // the photo.
            KaderView?.RemoveFromSuperview();
            KaderView = new DWImageView("Photo_Kader", resizeMethod: ResizeMethod.Fill);
            KaderView.Frame = ImageView.Frame;
            
            UIColor tintColor;
            // Each channel moves toward 1 by the factor. With R = 0.5 and a factor of 0.2, the
            // result is 0.5 + 0.5 × 0.2 = 0.6.
            var redComp = (float)(CellColor.R + (1 - CellColor.R) * colorFac);
            var greenComp = (float)(CellColor.G + (1 - CellColor.G) * colorFac);
            var blueComp = (float)(CellColor.B + (1 - CellColor.B) * colorFac);

            var lightenedColor = new UIColor(redComp, greenComp, blueComp, 1);
            tintColor = lightenedColor;

            KaderView.TintColor = tintColor;
            KaderView.Layer.CornerRadius = ImageView.Layer.CornerRadius;

            AddSubview(KaderView);

            // A faint gray overlay at alpha 0.1 sits above the photo; it is kept only so a later
            // bind can replace it, and later layouts leave it as it is.
            _overlayView?.RemoveFromSuperview();
            var markView2 = new DWImageView("Photo_overlay");
            _overlayView = markView2;
            markView2.Frame = ImageView.Frame;
            markView2.TintColor = UIColor.Gray;
            markView2.Alpha = .1f;
            AddSubview(markView2);

        }

        public override void LayoutSubviews()
        {
            CGSize size;
            CGPoint point;

            // TextLayout fills in the origin and size of the text area under the photo.
            TextLayout(out point, out size);

            if (hideDate)
                size.Height = 0;

            // The date hides when the text area reaches the bottom of the view. For example,
            // point.Y 200 plus height 60 against a frame height of 250 hides it.
            DatumLabel.Hidden = point.Y + size.Height >= Frame.Height;


            // Frame heights below 1 truncate to 0, so layout is skipped until the view has a real
            // height.
            if ((int)Frame.Height > 0)
            {
                TitleLabel.Frame = new CGRect(point.X, DatumLabel.Frame.GetMaxY() + 5, size.Width - 10, size.Height);

                // This second assignment overrides the frame set just above, pinning the title to
                // the bottom of the date, or to its top when the date is hidden, at a height of 30.
                TitleLabel.Frame = new CGRect(point.X, hideDate ? DatumLabel.Frame.Y : DatumLabel.Frame.GetMaxY(), size.Width, 30);

                // The fit uses the full frame width, so the height of 30 set above can change.
                TitleLabel.AdjustHeightToFit(Frame.Width);


                // The info button is hidden whenever the additional info is shown, or when
                // hideArrow is set.
                CellInfoButton.Hidden = hideArrow || showAdditionalInfo;

                if (showAdditionalInfo)
                {
                    AdditionalInfoLabel.Hidden = false;
                    AdditionalInfoLabel.Frame = new CGRect(point.X, TitleLabel.Frame.GetMaxY() + 5, size.Width, 40);
                }
                else
                {
                    AdditionalInfoLabel.Hidden = true;
                    // When the additional info is hidden, it becomes zero-height at the title's
                    // bottom, so its bottom lines up with the title's.
                    AdditionalInfoLabel.Frame = new CGRect(point.X, TitleLabel.Frame.GetMaxY(), size.Width, 0);
                }

                if (hideDate)
                    DatumLabel.Hidden = true;

                if (ShadeView != null)
                    ShadeView.Frame = ImageView.Frame;
                // The frame view follows the photo's frame and corner radius on every layout, but
                // it is left hidden.
                KaderView.Frame = ImageView.Frame;
                KaderView.Layer.CornerRadius = ImageView.Layer.CornerRadius;
                KaderView.Hidden = true;
            }
        }
    }
}
