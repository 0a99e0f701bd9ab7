using System;
using Foundation;
using UIKit;

namespace Pelvedor
{
    /// <summary>
    /// A web page (e.g. a login) shown over the current screen; when the page sends the browser
    /// to the server's callback address, the screen closes and onCompleted gets that address's
    /// query.
    /// </summary>
    internal class GenericWebViewController : UIViewController
    {
        readonly string url;
        readonly MyVeryOwnServer server;
        readonly Action<string, string> onCompleted;
        UIWebView webView;

        GenericWebViewController(string url, string title, MyVeryOwnServer server, Action<string, string> onCompleted)
        {
            this.url = url;
            this.server = server;
            this.onCompleted = onCompleted;
            Title = title;
        }

        internal static void Open(string url, string title, MyVeryOwnServer server, string filePath, Action<string, string> onCompleted, bool modal)
        {
            UIApplication.SharedApplication.InvokeOnMainThread(() =>
            {
                var controller = new GenericWebViewController(url, title, server, (data, path) => onCompleted(data, path ?? filePath));
                var root = UIApplication.SharedApplication.KeyWindow.RootViewController;
                var navigation = root as UINavigationController;
                if (!modal && navigation != null)
                    navigation.PushViewController(controller, true);
                else
                    root.PresentViewController(new UINavigationController(controller), true, null);
            });
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            webView = new UIWebView(View.Bounds);
            webView.AutoresizingMask = UIViewAutoresizing.FlexibleDimensions;
            webView.LoadFinished += (sender, e) =>
            {
                string loaded = webView.Request == null ? null : webView.Request.Url.AbsoluteString;
                if (loaded != null && server != null && loaded.StartsWith(server.CallbackUrl, StringComparison.OrdinalIgnoreCase))
                {
                    int query = loaded.IndexOf('?');
                    DismissViewController(true, null);
                    onCompleted(query < 0 ? string.Empty : loaded.Substring(query + 1), null);
                }
            };
            View.AddSubview(webView);
            webView.LoadRequest(new NSUrlRequest(new NSUrl(url)));
        }
    }
}
