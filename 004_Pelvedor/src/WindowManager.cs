using System;

using CoreGraphics;
using UIKit;

namespace Pelvedor
{
    /// <summary>
    /// The main window's own views: the splash image and the alpha view over the app that dims it
    /// while the app is in the background.
    /// </summary>
    public class WindowManager
    {
        readonly UIWindow window;
        UIImageView splashView;

        internal WindowManager(UIWindow window)
        {
            this.window = window;
            AlphaView = new UIView(new CGRect(0, 0, window.Frame.Width, 0))
            {
                BackgroundColor = UIColor.Black,
                Alpha = 0.5f,
                UserInteractionEnabled = false,
            };
        }

        internal IViewControllerProviderService SlideControllerService { get; set; }

        internal bool HasAppointedViewController { get; set; }

        internal UIView AlphaView { get; private set; }

        internal void ShowImageInWindow(UIImage image, CGRect frame, UIViewContentMode mode)
        {
            if (splashView == null)
                splashView = new UIImageView();
            splashView.Image = image;
            splashView.Frame = frame;
            splashView.ContentMode = mode;
            window.AddSubview(splashView);
        }

        /// <summary>
        /// Puts the window's own views back on top of the app's views: the splash image goes
        /// once the app's structure holds its content.
        /// </summary>
        internal void Refresh()
        {
            var root = window.RootViewController;
            var navigation = root as UINavigationController;
            if (splashView != null && root != null && (navigation != null ? navigation.ViewControllers.Length : root.ChildViewControllers.Length) > 0)
            {
                splashView.RemoveFromSuperview();
                splashView = null;
            }
            if (splashView != null)
                window.BringSubviewToFront(splashView);
        }

        /// <summary>
        /// Adds the alpha view over the app, once its structure is shown.
        /// </summary>
        internal void SetupNotif()
        {
            Refresh();
            window.AddSubview(AlphaView);
        }
    }
}
