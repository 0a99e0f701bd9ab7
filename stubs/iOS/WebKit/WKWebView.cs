// Stand-in of the iOS SDK: a web view keeps the URL it was asked to load and shows nothing; its
// scroll view is a subview, as on iOS. Loading ends at once.
using System;
using CoreGraphics;
using Foundation;
using UIKit;

namespace WebKit
{
	public class WKWebViewConfiguration : NSObject
	{
		readonly System.Collections.Generic.Dictionary<string, IWKUrlSchemeHandler> schemeHandlers = new System.Collections.Generic.Dictionary<string, IWKUrlSchemeHandler> ();

		public virtual void SetUrlSchemeHandler (IWKUrlSchemeHandler urlSchemeHandler, string urlScheme) => schemeHandlers [urlScheme] = urlSchemeHandler;
	}

	public class WKWebView : UIView
	{
		public WKWebView () : this (CGRect.Empty, null) { }

		public WKWebView (CGRect frame, WKWebViewConfiguration configuration) : base (frame)
		{
			Configuration = configuration ?? new WKWebViewConfiguration ();
			ScrollView = new UIScrollView (new CGRect (0, 0, frame.Width, frame.Height));
			AddSubview (ScrollView);
		}

		public virtual WKWebViewConfiguration Configuration { get; }
		public virtual UIScrollView ScrollView { get; }
		public virtual bool IsLoading { get; private set; }
		public virtual NSUrl Url { get; private set; }
		public virtual string Title { get; private set; }
		public virtual WKNavigationDelegate NavigationDelegate { get; set; }
		public virtual WKUIDelegate UIDelegate { get; set; }

		public virtual WKNavigation LoadHtmlString (string htmlString, NSUrl baseUrl)
		{
			Url = baseUrl;
			var navigation = new WKNavigation ();
			NavigationDelegate?.DidFinishNavigation (this, navigation);
			return navigation;
		}

		public virtual WKNavigation LoadRequest (NSUrlRequest request)
		{
			Url = request?.Url;
			return new WKNavigation ();
		}

		public virtual void StopLoading () => IsLoading = false;
	}

	public class WKNavigation : NSObject
	{
	}

	public enum WKNavigationType : long
	{
		LinkActivated = 0,
		FormSubmitted = 1,
		BackForward = 2,
		Reload = 3,
		FormResubmitted = 4,
		Other = -1
	}

	public enum WKNavigationActionPolicy : long
	{
		Cancel = 0,
		Allow = 1
	}

	public class WKFrameInfo : NSObject
	{
		public virtual NSUrlRequest Request { get; set; }
	}

	public enum WKNavigationResponsePolicy : long
	{
		Cancel = 0,
		Allow = 1
	}

	public class WKNavigationResponse : NSObject
	{
		public virtual NSUrlResponse Response { get; set; }
	}

	public class WKNavigationAction : NSObject
	{
		public virtual WKNavigationType NavigationType { get; set; } = WKNavigationType.Other;
		public virtual NSUrlRequest Request { get; set; }
	}

	public class WKNavigationDelegate : NSObject
	{
		public virtual void DecidePolicy (WKWebView webView, WKNavigationAction navigationAction, Action<WKNavigationActionPolicy> decisionHandler) => decisionHandler (WKNavigationActionPolicy.Allow);
		public virtual void DecidePolicy (WKWebView webView, WKNavigationResponse navigationResponse, Action<WKNavigationResponsePolicy> decisionHandler) => decisionHandler (WKNavigationResponsePolicy.Allow);
		public virtual void DidFinishNavigation (WKWebView webView, WKNavigation navigation) { }
		public virtual void DidFailNavigation (WKWebView webView, WKNavigation navigation, NSError error) { }
	}

	public class WKUIDelegate : NSObject
	{
		public virtual void RunJavaScriptAlertPanel (WKWebView webView, string message, WKFrameInfo frame, Action completionHandler) => completionHandler ();
		public virtual void RunJavaScriptConfirmPanel (WKWebView webView, string message, WKFrameInfo frame, Action<bool> completionHandler) => completionHandler (false);
		public virtual void RunJavaScriptTextInputPanel (WKWebView webView, string prompt, string defaultText, WKFrameInfo frame, Action<string> completionHandler) => completionHandler (null);
	}

	public interface IWKUrlSchemeHandler
	{
	}

	public interface IWKUrlSchemeTask
	{
	}
}
