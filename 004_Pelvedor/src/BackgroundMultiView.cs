using System;
using Foundation;
using ObjCRuntime;
using UIKit;
using CoreGraphics;
using CoreAnimation;

namespace Pelvedor
{
    class BackgroundMultiView : IBackgroundObject, IDisposable
    {
        private bool disposed;

        ScrollingContainer<string> theView;
        string[] imageUrl;

        public UIColor StatusBarBackgroundImageColor { get { return DWTheme.ContrastColor; } }

        public BackgroundMultiView(string[] imageUrl, BackgroundBehavior behavior)
        {
            this.imageUrl = imageUrl;
        }

        void IDisposable.Dispose()
        {
            // Dispose runs its cleanup once only; later calls just set the flag again and leave
            // the fields null.
            if (disposed == false)
            {
                // theView is assigned by Load only, so Dispose before Load finds it null.
                if (theView != null)
                {
                    theView.Dispose();
                }
                theView = null;
                imageUrl = null;
            }

            disposed = true;
        }

        public UIView View
        {
            // Null until Load has built the pages.
            get { return theView; }
        }

        /// <summary>
        /// One page per image, side by side, each the size of the background; ready runs once the
        /// pages are in place, before their images have arrived.
        /// </summary>
        public void Load(CGRect rect, Action ready)
        {
            var pageSize = rect.Size;
            theView = new ScrollingContainer<string>(rect, url => new DWImageView(new CGRect(CGPoint.Empty, pageSize), url));
            theView.Data = imageUrl;
            theView.ClipsToBounds = true;
            theView.PagingEnabled = true;
            for (int i = 0; i < imageUrl.Length; i++)
            {
                var page = new DWImageView(new CGRect(pageSize.Width * i, 0, pageSize.Width, pageSize.Height), imageUrl[i]);
                page.ContentMode = UIViewContentMode.ScaleAspectFill;
                page.ClipsToBounds = true;
                theView.AddSubview(page);
            }
            theView.ContentSize = new CGSize(pageSize.Width * imageUrl.Length, pageSize.Height);
            theView.Alpha = 0;
            if (ready != null)
                ready();
        }

        /// <summary>
        /// Slides on to the next image, and back to the first after the last.
        /// </summary>
        public void DoeAnimatie()
        {
            if (theView == null || imageUrl.Length < 2 || theView.Frame.Width <= 0)
                return;
            var page = (int)(theView.ContentOffset.X / theView.Frame.Width);
            var next = (page + 1) % imageUrl.Length;
            UIView.Animate(BackgroundManager.AnimationDuration, () => theView.ContentOffset = new CGPoint(theView.Frame.Width * next, 0));
        }

        public void Appear(bool animated)
        {
            if (theView != null && !animated)
                theView.Alpha = 1;
        }

        public void Disappear(bool animated, Action onGone)
        {
            if (theView == null)
            {
                onGone?.Invoke();
                return;
            }
            if (animated)
                UIView.Animate(BackgroundManager.AnimationDuration, () => theView.Alpha = 0, onGone);
            else
            {
                theView.Alpha = 0;
                onGone?.Invoke();
            }
        }

        void AnimationStopped(object s, CAAnimationStateEventArgs e)
        {
            if (e.Finished && theView != null)
                theView.Alpha = 1;
        }
    }
}
