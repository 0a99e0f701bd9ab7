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
                // theView is never assigned in this class, so this guard is what keeps Dispose
                // from failing on null.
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
            // Callers that add View as a subview get null from this class; nothing is drawn for
            // it.
            get { return null; }
        }

        public void Load(CGRect rect, Action ready)
        {
        }

        public void DoeAnimatie()
        {
        }

        public void Appear(bool animated)
        {
        }

        public void Disappear(bool animated, Action onGone)
        {
        }

        void AnimationStopped(object s, CAAnimationStateEventArgs e)
        {
        }
    }
}
