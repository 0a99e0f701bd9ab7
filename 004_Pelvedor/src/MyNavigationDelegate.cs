/*
 * Decides which web view navigations proceed. URLs the app chooses to handle go to OpenUrlAction
 * and are cancelled; any other URL with "http" in it loads. Load completion and failure are passed
 * on as events.
 */
using System;
using Foundation;
using WebKit;

namespace Pelvedor
{
    
    class MyNavigationDelegate : WKNavigationDelegate
    {
        public Action<string> OpenUrlAction;
        public CanOpenUrlInWebview2Delegate CanOpenUrlAction;

        public override void DecidePolicy(WKWebView webView, WKNavigationAction navigationAction, Action<WKNavigationActionPolicy> decisionHandler)
        { 
            // This is a substring test: http and https pass, and so does any URL containing "http"
            // anywhere; all others are cancelled.
            if (!navigationAction.Request.Url.AbsoluteString.ToString().Contains("http"))
            {
                decisionHandler(WKNavigationActionPolicy.Cancel);
                return;
            }


            // CanOpenUrlAction and OpenUrlAction are called without null checks, so both must be
            // set. A true answer hands the URL over and cancels the navigation in the web view.
            bool interupt = CanOpenUrlAction(navigationAction.Request.Url.AbsoluteString.ToString());
            if (interupt)
            {
                OpenUrlAction(navigationAction.Request.Url.AbsoluteString.ToString());    
                decisionHandler (WKNavigationActionPolicy.Cancel);  
                return;
            }
            
            decisionHandler (WKNavigationActionPolicy.Allow);  
        }

        public override void DecidePolicy(WKWebView webView, WKNavigationResponse navigationResponse, Action<WKNavigationResponsePolicy> decisionHandler)
        {
            decisionHandler (WKNavigationResponsePolicy.Allow);  
        }


        public event EventHandler LoadFinished;

        public override void DidFinishNavigation(WKWebView webView, WKNavigation navigation)
        {
            if (this.LoadFinished != null) this.LoadFinished(this, new EventArgs());
        }

        public event EventHandler OnError;

        public override void DidFailNavigation(WKWebView webView, WKNavigation navigation, NSError error)
        {
            // The NSError is not passed on; listeners get empty EventArgs.
            if (this.OnError != null) this.OnError(this, new EventArgs());
        }
    }

}
