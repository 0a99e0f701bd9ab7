/*
 * Shows a single background image inside a clipping container view. Load builds the container and
 * image view, so View, Appear and Disappear need Load to have run first. When the image arrives,
 * the handler gives the scroll controller the superview's frame and queues a reset on the main
 * loop. It signals the caller only for a real, non-default image. Dispose releases the image view,
 * controller and tile view once, and later calls do nothing.
 */
using System;
using UIKit;
using CoreGraphics;
using Foundation;

namespace Pelvedor
{
    class BackgroundImageView : IBackgroundObject, IDisposable
    {
        string imageUrl;
        UIView theView;
        DWImageView imageView;
        ScrollBackgroundController backgroundManager;
        UIImageView tileView;
        BackgroundHolder settings;
        bool disposed;

        /// <summary>
        /// The colour argument is not kept; InitView reads the colour from the holder instead.
        /// </summary>
        public BackgroundImageView(string imageUrl, UIColor backgroundColor, BackgroundHolder settings)
        {
            this.imageUrl = imageUrl;
            this.settings = settings;
        }

        /// <summary>
        /// Read from the current image view, which is null until Load has run.
        /// </summary>
        public UIColor StatusBarBackgroundImageColor { get { return DWTheme.ColorForImage(imageView, false); } }

        /// <summary>
        /// The flag is set after the first pass, so a second Dispose skips all releases.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (disposed == false)
            {
                DoUnwireEvents();
                imageView?.Dispose();
                imageView = null;
                backgroundManager?.Dispose();
                backgroundManager = null;
                tileView?.Dispose();
                tileView = null;
                settings = null;
            }

            disposed = true;
        }

        void DoUnwireEvents()
        {
        }

        public UIView View
        {
            get { return theView; }
        }

        /// <summary>
        /// The single image view takes the full rect and keeps its size when the container is
        /// resized.
        /// </summary>
        void InitView(CGRect rect)
        {
            theView = new UIView(rect);
            imageView = new DWImageView();
            backgroundManager = new ScrollBackgroundController(imageView);

            imageView.BackgroundColor = settings.BackgroundColor;
            theView.ClipsToBounds = true;

            UIView[] subViews = new UIView[] { imageView };

            foreach (var view in subViews)
            {
                view.Frame = rect;
                theView.AddSubview(view);
                view.ClipsToBounds = true;
                view.AutoresizingMask = UIViewAutoresizing.FlexibleLeftMargin | UIViewAutoresizing.FlexibleRightMargin | UIViewAutoresizing.FlexibleHeight | UIViewAutoresizing.FlexibleWidth;
            }

            DoUnwireEvents();
        }

        public void Load(CGRect rect, Action ready)
        {
            InitView(rect);

            // Kept hidden until the image is loaded, so no half-drawn image shows.
            imageView.HideImageUntilLoaded(true);
            imageView.UpdateImageToAppropriateSize(imageUrl);

            imageView.OnImageChanged += (sender, isNotDefaultImage) =>
            {
                // Skips work when the container is off screen or already disposed; the Superview
                // check also guards the frame read below.
                if (theView.Superview == null || disposed)
                {
                    return;
                }

                backgroundManager.IPad = View.Superview.Frame;

                // Queued on the main loop, so the reset runs once the screen has loaded, with the
                // final frame.
                theView.BeginInvokeOnMainThread(() =>
                {
                    backgroundManager?.ResetToCurrentState();
                });

                // A default image returns before ready runs, so the caller's fade-in waits for the
                // real image.
                if (isNotDefaultImage == false)
                {
                    imageView.ContentMode = UIViewContentMode.ScaleToFill;
                    return;
                }
                else
                {
                    imageView.ContentMode = UIViewContentMode.ScaleToFill;
                }

                if (ready != null)
                {
                    ready();
                }
            };
        }

        public void DoeAnimatie()
        {
        }

        public void Appear(bool animated)
        {
            imageView.Hidden = false;
        }

        /// <summary>
        /// Animated: fades the alpha to 0 and calls onGone when the animation completes. Not
        /// animated: hides at once and calls onGone directly.
        /// </summary>
        public void Disappear(bool animated, Action onGone)
        {
            if (animated)
            {
                UIView.Animate(BackgroundManager.AnimationDuration, () =>
                {
                    imageView.Alpha = 0;
                }, onGone);
            }
            else
            {
                imageView.Hidden = true;

                if (onGone != null)
                {
                    onGone();
                }
            }
        }
    }
}
