using System;
using System.Collections.Generic;
using Foundation;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A WebView Delegate that opens URL's outside the app if Http:// fails for whatever reason.
	/// Special Header information is also available in this class.
	/// </summary>
	class BrowserWebviewDelegate : UIWebViewDelegate
	{
		UIViewController messageHost;
		public Action<bool> UpdateAction;
		public Action LoadFinished;
		public Dictionary<string, string> AdditionalHeaders;
		Func<NSUrlRequest, bool> onOpenAlternativeWay;
		NSMutableUrlRequest request;

		public BrowserWebviewDelegate(UIViewController messageHost)
		{
			this.messageHost = messageHost;
		}

		public Func<NSUrlRequest, bool> OnOpenAlternativeWay
		{
			set { onOpenAlternativeWay = value; }
		}

		public NSMutableUrlRequest Request
		{
			get { return request; }
			private set { request = value; }
		}

		public override void LoadFailed(UIWebView webView, NSError error)
		{
            // NSURLErrorDomain code -999 means the load was cancelled, for example by a newer
            // navigation, so it is not reported as an error.
            if(error.Code != -999) // -999 = The operation couldn't be completed. (NSURLErrorDomain error -999.)
			AppDelegate.HandleErrorCode (new DWErrorCode (ErrorCodes.MALFORMEDURL, messageHost), error, url => {
				// This app-specific scheme URL pops the page in front instead of loading
				// anything.
				if (url.AbsoluteString == "pelvedor://action/back")
					WidgetBase.CurrentPage.NavigationController.PopViewController (true);
				else if (url.AbsoluteString.StartsWith ("http://") || url.AbsoluteString.StartsWith ("https://")) {
					// The alternative handler gets the first chance at an http(s) link; the popup
					// only appears when no handler is set or the handler returns false.
					if (onOpenAlternativeWay == null || !onOpenAlternativeWay (new NSUrlRequest (url))) {
						if (new ExternUrlOptionPopup (url.AbsoluteString).Show ())
							UIApplication.SharedApplication.OpenUrl (url);
					}
				} else
					UIApplication.SharedApplication.OpenUrl (url);
			});
		}

		public override void LoadingFinished (UIWebView webView)
		{
			if (LoadFinished != null)
				LoadFinished ();
		}

		/// <summary>
		/// Only index 0 pops the host's navigation controller; any other index does nothing.
		/// </summary>
		void Previous(int index)
		{
			if (index != 0)
				return;
			messageHost.NavigationController.PopViewController(true);
		}
	}
}
