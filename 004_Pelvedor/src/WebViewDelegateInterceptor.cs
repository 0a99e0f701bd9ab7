using System;
using UIKit;

namespace Pelvedor
{
    /// <summary>
    /// A web view delegate that hands the end of a page load to DidFinishLoad.
    /// </summary>
    internal class WebViewDelegateInterceptor : UIWebViewDelegate
    {
        internal Action DidFinishLoad { get; set; }

        public override void LoadingFinished(UIWebView webView)
        {
            DidFinishLoad?.Invoke();
        }
    }
}
