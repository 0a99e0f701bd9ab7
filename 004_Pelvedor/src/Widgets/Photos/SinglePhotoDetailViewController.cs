/*
 * A full-screen view of one photo, loaded from a URL. On first load it hides the navigation bar
 * and builds three layers: a faint logo image underneath, a padded large image view with a
 * placeholder, and a frame image on top. The frame image is tinted with the same lightening of
 * CellColor that the list rows use. A horizontal swipe pops the controller, and after every layout
 * the view frame is reset to Initializer.BaseFrame.
 */
using System;
using System.Drawing;
using CoreGraphics;
using Foundation;
using UIKit;
using Pelvedor.New;

namespace Pelvedor.Widgets.Photos
{
    [Preserve(AllMembers = true)]
    class SinglePhotoDetailViewController : WidgetBase
    {
        /// <summary>
        /// The picture is inset by this amount on every side. For example, a width of 320 gives a
        /// picture 300 wide, starting at x = 10.
        /// </summary>
        const float PADDING = 10;
        const float BUTTON_SIZE = 93.33333f;
        DWImageViewLarge picture;
        UISwipeGestureRecognizer swiper;
        string imageUrl;
        UIButton doneButton;

        public string ImageUrl
        {
            set
            {
                imageUrl = value;
            }
        }

        bool mustShowDoneButton;

        public bool MustShowDoneButton
        {
            set
            {
                mustShowDoneButton = value;
            }
        }

        public SinglePhotoDetailViewController(string ImageUrl)
        {
            imageUrl = ImageUrl;
        }

        public SinglePhotoDetailViewController(IntPtr ptr)
            : base(ptr)
        {
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // The bar is hidden without animation.
            NavigationController.SetNavigationBarHidden(true, false);

            // Setup runs only while picture is unset, so the layers are not added twice.
            if (picture == null)
            {
                Initializer.UpdateActiveControllerColoring(Item);
                Setup();
            }
          
        }

        //frame
        public override void ViewDidLayoutSubviews()
        {
            base.ViewDidLayoutSubviews();
            // Runs after every layout pass, so any frame change made elsewhere is overwritten
            // here.
            View.Frame = Initializer.BaseFrame;
        }

        public override void ViewWillAppear(bool animated)
        {
            base.ViewWillAppear(animated);
        }

        void Setup()
        {
            var pictureSize = widgetSize;
            picture = new DWImageViewLarge(imageUrl, FadeOptions.Never, new CGRect(PADDING, PADDING, pictureSize.Width - 2 * PADDING, pictureSize.Height - 2 * PADDING));
            picture.Image = U.GetImage("Photo_placeholder");

            var aImageView = new DWImageView("meri_logo.png", pictureSize, FadeOptions.Never);
            // The logo image fills the whole view at alpha 0.08, behind the photo.
            aImageView.Alpha = .08f;
            aImageView.Frame = new CGRect(0, 0, pictureSize.Width, pictureSize.Height);
            aImageView.TintColor = UIColor.Gray;

            // Same lightening as the list rows: the factor lies between 0 and 0.2, and each
            // channel moves toward 1 by it.
            var colorFac = (float)(1 - Math.Max(CellColor.GetBrightness(), 0.8f));

            var frame = new CGRect(new CGPoint(0, 0), new CGSize(widgetSize.Width, widgetSize.Height));
            var kaderView = new DWImageView("Photo_Kader", new CGSize(frame.Size.Width, frame.Size.Height), ResizeMethod.Fill, FadeOptions.Never);
            UIColor tintColor;

            var redComp = (float)(CellColor.R + (1 - CellColor.R) * colorFac);
            var greenComp = (float)(CellColor.G + (1 - CellColor.G) * colorFac);
            var blueComp = (float)(CellColor.B + (1 - CellColor.B) * colorFac);

            var lightenedColor = new UIColor(redComp, greenComp, blueComp, 1);
            tintColor = lightenedColor;
            kaderView.TintColor = tintColor;

            var doneButton = new UIButton();

            doneButton.SetImage(U.GetImage("PhotoViewer_close_button_white"), UIControlState.Normal);

            doneButton.AddTarget(delegate
            {
                NavigationController.PopViewController(true);
            }, UIControlEvent.TouchUpInside);

            // The order of these calls sets the stacking: logo at the bottom, then the photo, then
            // the frame image on top.
            View.AddSubview(aImageView);
            View.AddSubview(picture);
            View.AddSubview(kaderView);

            swiper = new UISwipeGestureRecognizer(CloseView);
            // A single recognizer covers both horizontal directions and calls CloseView.
            swiper.Direction = UISwipeGestureRecognizerDirection.Left | UISwipeGestureRecognizerDirection.Right;
            View.AddGestureRecognizer(swiper);
        }

        void CloseView()
        {
            this.PopViewController(true);
        }

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

        void OnHandleLeftSwiper(object s, EventArgs e) { CloseView(); }
        void OnHandleRightSwiper(object s, EventArgs e) { CloseView(); }

        void HandleZoomIn()
        {
        }

        void HandleZoomOut()
        {
        }

        /// <summary>
        /// The details of the photo shown, by name; none when null.
        /// </summary>
        internal System.Collections.Generic.Dictionary<string, string> detailsDict;
    }
}
