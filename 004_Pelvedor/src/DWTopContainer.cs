/*
 * Builds the header of a screen: either a single image view, or a horizontally scrolling strip of
 * item views, set as the content of a DWTopContainerView, with an optional caption label on top.
 * MakeContent is the generic builder, and SetCmsContent feeds it with CMS items. SetTopImages
 * takes a list of image paths and clears the view first. Unless the static layout applies, it also
 * resizes the view to the height SuggestNewTopHeight gives.
 * AppDelegate.IsAppDisplayableForScreenSize, asked about DWTopContainer and CMSListContent,
 * decides whether the label exists and whether the scroller pages or auto-scrolls.
 */
using CoreGraphics;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using UIKit;

namespace Pelvedor
{
    class DWTopContainer
    {
        private DWTopContainerView view;
        private bool singleImage;
        public Action<DWTopContainer, nfloat> contentHeightUpdateCallBack;
        private bool hookedCallback;
        private nfloat newHeight;
        private bool parallax;
        private DWFrameLayout footer;
        private DWLabel label;
        public nfloat ContentHeight { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]get; }
        public DWTopContainerView View { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]get; }
        protected bool ReadyLoading { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]get; }
        public bool Parallax { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]get; }
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public DWTopContainer()
        {
            // The view exists from construction. The builders read View.Bounds when they size the
            // scroller and place the label, so the view's size must be set before they run.
            View = new DWTopContainerView();
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        private void DoneLoading()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        internal void MakeContent<T>(IList<T> data, Func<T, UIView> getViewFunc, bool withLabel, Action<int, T> pageChange = null)
        {
            bool staticSize;
            // The assignment inside the condition keeps the answer in staticSize. That value later
            // decides whether the label is added at all.
            if ( staticSize = AppDelegate.IsAppDisplayableForScreenSize( typeof( DWTopContainer ) ) )
            {
                // When withLabel is false, the label is still created, with empty text. It is
                // still added below, because adding it depends only on staticSize.
                label = new DWLabel( withLabel ? "Swipe left or right to see more images" : "" );
                label.TextColor = UIColor.White;
                label.TextAlignment = UITextAlignment.Center;
                UIColor.White.SetColor();
                // An opaque colour with red 0, green 192/255 (about 0.75) and blue 190/255 (about
                // 0.75).
                label.BackgroundColor = new UIColor( ( System.nfloat )0f / 255f, ( System.nfloat )192f / 255f, ( System.nfloat )190f / 255f, ( System.nfloat )1f );
                if ( withLabel )
                    label.Font = UIFont.FromName( "Helvetica-Bold", ( System.nfloat )17f );
                // The label is sized to fit before it is centred, so the centre uses its fitted
                // size. That places it across the middle of the view, with its centre 30 points
                // down.
                label.SizeToFit();
                label.Center = new CGPoint( View.Bounds.Width / ( System.nfloat )2f, ( System.nfloat )30f );
            }
            var view = new DWFrameLayout();
            view.BackgroundColor = UIColor.White;
            view.Tag = 12;
            this.View.ContentView = view;
            nfloat y = ( nfloat )0.0;
            // The height comes from the view's current bounds, so a view that has not been sized
            // yet gives a scroller of zero height.
            nfloat height = this.View.Bounds.Height;
            // The width comes from the main screen, not from the view, so the strip always spans
            // the full screen width.
            ScrollingContainer<T> scroller = new ScrollingContainer<T>( new CGRect( ( nfloat )0, y, UIScreen.MainScreen.Bounds.Width, height ), getViewFunc );
            // Paging is turned off when the screen size counts as displayable for CMSListContent.
            // Auto-scroll is turned off when it counts as displayable for DWTopContainer, which is
            // the same case in which the label is built.
            scroller.PagingEnabled = false == AppDelegate.IsAppDisplayableForScreenSize( typeof( CMSListContent ) );
            scroller.AutoScroll = false == AppDelegate.IsAppDisplayableForScreenSize( typeof( DWTopContainer ) );
            scroller.ShowsHorizontalScrollIndicator = false;
            scroller.ShowsVerticalScrollIndicator = false;
            scroller.Data = data;
            scroller.OnPageChange = pageChange;
            view.SubView = scroller;
            // Without the static layout, no label was created, so the method ends here before
            // adding it.
            if ( !staticSize )
                return;
            this.View.AddSubview( this.label );
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        internal void SetTopImages(IList<string> images, Action<UIView> imageClickAction = null)
        {
            // As in MakeContent, this one answer decides both whether the caption exists and
            // whether the view is resized at the end.
            bool staticSize = AppDelegate.IsAppDisplayableForScreenSize( typeof( DWTopContainer ) );
            if ( staticSize )
            {
                label = new DWLabel( "Swipe left or right for more related products" );
                label.TextColor = UIColor.White;
                label.TextAlignment = UITextAlignment.Center;
                UIColor.White.SetColor();
                label.BackgroundColor = new UIColor( 0f / 255f, 192f / 255f, 190f / 255f, 1f );
                label.SizeToFit();
                label.Center = new CGPoint( View.Bounds.Width / ( System.nfloat )2f, ( System.nfloat )30f );
            }
            // Every existing subview is removed first, so repeated calls do not stack old labels
            // or scrollers.
            if (this.View.Subviews != null)
                foreach (var subview in this.View.Subviews)
                    subview.RemoveFromSuperview();


            // Exactly one path gets a plain image view with no scroller. Any other count,
            // including zero, goes to the scroller branch, so an empty list gives a scroller with
            // no data.
            singleImage = images.Count == 1;
            UIView container;
            if (singleImage)
            {
                // ContentView and the local container both receive the image view, and the image
                // view clips its contents to its bounds.
                View.ContentView = container = createImageUIView(images, imageClickAction, this, images[0]);
                container.ClipsToBounds = true;
            }
            else
            {
                var view = new DWFrameLayout();
                view.BackgroundColor = UIColor.White;
                view.Tag = 12;
                this.View.ContentView = view;
                nfloat y = ( nfloat )0.0;
                nfloat height = this.View.Bounds.Height - 0;
                // The factory is a closure over images and imageClickAction. The scroller calls it
                // with each path to get that path's view.
                ScrollingContainer<string> scroller = new ScrollingContainer<string>(new CGRect(0, y, UIScreen.MainScreen.Bounds.Width, height), (image) => createImageUIView(images, imageClickAction, this, image));
                scroller.PagingEnabled = false == AppDelegate.IsAppDisplayableForScreenSize( typeof( CMSListContent ) );
                scroller.AutoScroll = false == AppDelegate.IsAppDisplayableForScreenSize( typeof( DWTopContainer ) );
                scroller.ShowsHorizontalScrollIndicator = false;
                scroller.ShowsVerticalScrollIndicator = false;
                scroller.Data = images;
                // The content ends up as the scroller itself. The frame layout assigned a few
                // lines above is replaced, and the scroller is not placed inside it.
                this.View.ContentView = container = scroller;
                if ( staticSize )
                    this.View.AddSubview( this.label );
            }
            var screenSize = UIScreen.MainScreen.Bounds.Size;
            // For a 375×667 screen, the height is min(375×9/16 = 210.9, 667/2 = 333.5) = 210.9.
            this.newHeight = this.View.SuggestNewTopHeight(screenSize);
            // Only the non-static layout is resized. The origin of the bounds is kept, the width
            // becomes the screen width, and the height becomes newHeight.
            if (!staticSize)
                this.View.Bounds = new CGRect(new CGPoint(View.Bounds.Location.X, View.Bounds.Location.Y), new CGSize(screenSize.Width, this.newHeight));
        }


        /// <summary>
        /// The click handler passes the tapped view on to imageClickAction, cast to UIView. With no
        /// action given, taps do nothing.
        /// </summary>
        private UIView createImageUIView(IList<string> images, Action<UIView> imageClickAction, DWTopContainer container, string imagePath)
        {
            var imageView = createImageView(imagePath);

            imageView.OnClick = (s, e) =>
            {
                if (imageClickAction != null)
                    imageClickAction(s as UIView);
            };
            imageView.FetchStrichcodeForQRCode = true;
            return imageView;
        }
        /// <summary>
        /// The default image is chosen in this order: an image that DWImageView.TryLoadImage finds
        /// for the path, otherwise the bundled dummy image, otherwise null.
        /// </summary>
        private DWImageView createImageView( string imagePath )
        {
            UIImage dummy;
            UIImage loadedImage = null;
            if (DWImageView.TryLoadImage(imagePath, out loadedImage ))
                dummy = loadedImage;
            else if (UIImage.FromBundle("Images/dummy.png") != null)
                dummy = UIImage.FromBundle("Images/dummy.png");
            else
                dummy = null;

            // The path is passed as ImageUrl together with the chosen default image.
            return new DWImageView { DefaultImage = dummy, ImageUrl = imagePath };
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        internal void SetCmsContent(IList<CMSListContent> data, Action<CMSListContent> clickAction)
        {
            // This takes the labelled variant with no page-change callback. Each item becomes a
            // DWImageView whose tap calls clickAction without a null check, so clickAction must be
            // given.
            MakeContent(data, (item =>
            {
                var imageView = new DWImageView(item);
                imageView.OnClick = delegate (object o, EventArgs args)
                {
                    clickAction(item);
                };
                return imageView;
            }), true);
        }
    }
}
