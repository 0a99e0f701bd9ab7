/*
 * Sets up a finish screen's scrolling area the first time it starts, then passes the start on to
 * the finish screen beneath it in the navigation stack, or to itself when there is none. Later
 * starts stop early because the scroll view already exists. A reported web view height enlarges
 * the scrollable content when it is taller than the visible area. A send on Context shows a
 * thank-you alert: BuildForm subscribes Finish and CleanUp removes it, so each BuildForm call
 * needs a matching CleanUp.
 */
using System;

using UIKit;
using PelveDor.Controllers;
using Pelvedor.Services;
using Foundation;

namespace Pelvedor
{
    internal class CFFinishController : WidgetBase
    {
        UIScrollView scrlContent;


        /**
         * Construct from existing native Object
         */
        public CFFinishController (IntPtr ptr) : base(ptr)
        {
        }

        public CFFinishController ()
        {
        }

        public override void ViewDidLoad ()
        {
            base.ViewDidLoad ();

            GlobalValues.GA.CheckGoogleAnalytics (GlobalValues.CFFinishController);
        }

        protected override void ViewDidStart()
        {
            if (scrlContent != null)
            {
                // colors are set, do not overwrite it.
                return;
            }


            scrlContent = new UIScrollView();
            scrlContent.TranslatesAutoresizingMaskIntoConstraints = false;
            scrlContent.BackgroundColor = new UIColor(GlobalSettings.BackgroundColor);
            scrlContent.ContentMode = UIViewContentMode.Redraw;
            // empty Y Scroll to prevent bug when scrolling.
            scrlContent.ContentSize = new CoreGraphics.CGSize(View.Frame.Width,0);
            View.AddSubview(scrlContent);


            // When this is the first screen, Parent is this, and the repeated call ends at the
            // null check because scrlContent is now set.
            Parent.ViewDidStart();
        }


        void Finish()
        {
            (new UIAlertView(GlobalSettings.ThankYouTitle, GlobalSettings.ThankYouMessage, null, "OK")).Show();
        }

        void WebViewHeightCalculated(float newHeight)
        {

            // Content only grows: with a 500-point frame, a height of 800 gives 800 points of
            // scrollable content, while 400 leaves the content height as it was.
            if (scrlContent.Frame.Height < newHeight)
            {
                // fit the webview
                scrlContent.ContentSize = new CoreGraphics.CGSize(View.Frame.Width,newHeight);
            }
        }

        /// <summary>
        /// Cleans up.
        /// </summary>  
        internal override void CleanUp() {
            Context.OnSend -= Finish;

		    base.CleanUp();
        }

        internal string ThankYouTitle { get; private set; }
        internal string ThankYouMessage { get; private set; }

        void BuildForm() {
            // Each call adds another subscription, so two calls show the alert twice per send.
            Context.OnSend += Finish;

        }

        /// <summary>
        /// The finish screen this one continues (the one under it); itself when it is the first.
        /// </summary>
        CFFinishController Parent
        {
            get
            {
                var stack = NavigationController?.ViewControllers ?? new UIViewController[0];
                var index = Array.IndexOf(stack, this);
                // With the stack [A, this], A is returned if it is a CFFinishController; at index
                // 0, outside the stack or without a navigation controller, this is returned.
                return (index > 0 ? stack[index - 1] as CFFinishController : null) ?? this;
            }
        }
    }
}
