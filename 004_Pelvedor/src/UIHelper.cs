using CoreGraphics;
using Foundation;
using UIKit;

namespace Pelvedor
{
    /// <summary>
    /// Views and screens made for links a template opens.
    /// </summary>
    static class UIHelper
    {
        /// <summary>
        /// A web view of the screen's size loading the link.
        /// </summary>
        public static UIWebView InitFullscreenWebView(string url)
        {
            var webView = new UIWebView(UIScreen.MainScreen.Bounds);
            var link = NSUrl.FromString(url);
            if (link != null)
                webView.LoadRequest(new NSUrlRequest(link));
            return webView;
        }

        /// <summary>
        /// Presents the screen over the screen on top.
        /// </summary>
        public static void Present(UIViewController controller)
        {
            UIViewController top = UIApplication.SharedApplication?.KeyWindow?.RootViewController;
            while (top != null && top.PresentedViewController != null)
                top = top.PresentedViewController;
            if (top != null)
                top.PresentViewController(controller, true, null);
        }

        /// <summary>
        /// Shows an alert with the title, message and buttons (the cancel button first); the
        /// callback gets the index of the button tapped.
        /// </summary>
        public static void ShowMessageToUser(string title, string message, string cancelButton, UIViewController parent, System.Action<int> callback = null, params string[] otherButtons)
        {
            var alert = new UIAlertView(title, message, null, cancelButton, otherButtons);
            if (callback != null)
                alert.Clicked += (sender, e) => callback((int)e.ButtonIndex);
            alert.Show();
        }

        /// <summary>
        /// The bundle's image of the name, stretched between the caps (top, left, bottom, right)
        /// when a view is larger; null when it is missing.
        /// </summary>
        public static UIImage UiImage(this UIViewController owner, string name, float top, float left, float bottom, float right)
        {
            var image = UIImage.FromBundle(name);
            return image == null ? null : image.CreateResizableImage(new UIEdgeInsets(top, left, bottom, right));
        }

        /// <summary>
        /// A swipe to the right over the view goes back: the navigation controller pops.
        /// </summary>
        public static void AddInteractivePopGesture(this UIView view)
        {
            if (view == null)
                return;
            view.AddGestureRecognizer(new UISwipeGestureRecognizer(() => {
                var navigation = UIApplication.SharedApplication.KeyWindow?.RootViewController as UINavigationController;
                if (navigation != null && navigation.ViewControllers.Length > 1)
                    navigation.PopViewController(true);
            }) { Direction = UISwipeGestureRecognizerDirection.Right });
        }

        /// <summary>
        /// The text view fades out at its top and bottom edges: a thin band over each edge, in the
        /// superview's colour.
        /// </summary>
        public static void AddFadingEdges(UIView view, UIView superview)
        {
            if (superview == null)
                return;
            var color = (superview.BackgroundColor ?? UIColor.White).ColorWithAlpha(0.5f);
            superview.AddSubview(new UIView(new CGRect(view.Frame.X, view.Frame.Y, view.Frame.Width, 8)) { BackgroundColor = color, UserInteractionEnabled = false });
            superview.AddSubview(new UIView(new CGRect(view.Frame.X, view.Frame.Bottom - 8, view.Frame.Width, 8)) { BackgroundColor = color, UserInteractionEnabled = false });
        }

        /// <summary>
        /// The image of the file (a path or file:// address); null when it is missing.
        /// </summary>
        public static UIImage Image(string path)
        {
            if (path != null && path.StartsWith("file://"))
                path = path.Substring("file://".Length);
            return UIImage.FromFile(path);
        }

        /// <summary>
        /// Fetches the image of the address for a view of the given size; the result is null when
        /// it cannot be fetched.
        /// </summary>
        public static System.Threading.Tasks.Task<UIImage> LoadImage(string url, System.nfloat width, System.nfloat height)
        {
            return System.Threading.Tasks.Task.Run(() =>
            {
                var data = NSData.FromUrl(NSUrl.FromString(url));
                return data != null ? UIImage.LoadFromData(data) : null;
            });
        }

        /// <summary>
        /// Fetches the image of the address at its own size; null when it cannot be fetched.
        /// </summary>
        public static System.Threading.Tasks.Task<UIImage> LoadImage(string url)
        {
            return LoadImage(url, 0, 0);
        }

        /// <summary>
        /// A line of one point along the view's bottom edge.
        /// </summary>
        public static void AddLine(UIView view)
        {
            view.AddSubview(new UIView(new CGRect(0, view.Frame.Height - 1, view.Frame.Width, 1)) { BackgroundColor = UIColor.LightGray, UserInteractionEnabled = false });
        }

        /// <summary>
        /// Shows the controller's view over the parent's, as its child.
        /// </summary>
        public static void AddViewController(UIViewController controller, UIViewController parent, UIViewController owner)
        {
            parent.AddChildViewController(controller);
            controller.View.Frame = parent.View.Bounds;
            parent.View.AddSubview(controller.View);
            controller.DidMoveToParentViewController(parent);
        }

        /// <summary>
        /// A text view of the frame and text, on the background colour, added to the view.
        /// </summary>
        public static UITextView AddTextView(CGRect frame, string text, UIView view, UIColor background)
        {
            var textView = new UITextView(frame) { Text = text, BackgroundColor = background };
            view.AddSubview(textView);
            return textView;
        }

        /// <summary>
        /// A button of the frame and colour with the title, added to the view.
        /// </summary>
        public static UIButton AddButton(CGRect frame, UIColor background, string title, UIView view)
        {
            var button = new UIButton(frame) { BackgroundColor = background };
            button.SetTitle(title, UIControlState.Normal);
            view.AddSubview(button);
            return button;
        }

        /// <summary>
        /// The id of this installation of the app, made once and kept on the device.
        /// </summary>
        public static string GetInstanceId()
        {
            var defaults = NSUserDefaults.StandardUserDefaults;
            var id = defaults.StringForKey("InstanceId");
            if (id == null)
                defaults.SetString(id = System.Guid.NewGuid().ToString(), "InstanceId");
            return id;
        }

        /// <summary>
        /// The subview leaves the view.
        /// </summary>
        public static void RemoveSubview(this UIView view, UIView subview)
        {
            if (subview != null && subview.Superview == view)
                subview.RemoveFromSuperview();
        }

        /// <summary>
        /// The colour with its alpha times the factor (1: as it is).
        /// </summary>
        public static UIColor Dim(this UIColor color, float factor)
        {
            System.nfloat r, g, b, a;
            color.GetRGBA(out r, out g, out b, out a);
            return UIColor.FromRGBA(r, g, b, a * factor);
        }

        /// <summary>
        /// Calls the handler with the keyboard's state (1 shown, 0 hidden) while the view lives;
        /// disposing the result stops it. The event id names what is followed (23: the keyboard).
        /// </summary>
        public static System.IDisposable Subscribe(this UIView view, int eventId, System.Action<int> handler)
        {
            var shown = NSNotificationCenter.DefaultCenter.AddObserver(UIKeyboard.WillShowNotification, n => handler(1));
            var hidden = NSNotificationCenter.DefaultCenter.AddObserver(UIKeyboard.WillHideNotification, n => handler(0));
            return new Disposable(() => {
                NSNotificationCenter.DefaultCenter.RemoveObserver(shown);
                NSNotificationCenter.DefaultCenter.RemoveObserver(hidden);
            });
        }
    }
}
