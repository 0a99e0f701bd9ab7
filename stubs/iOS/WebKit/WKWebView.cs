// Stand-in of the iOS SDK: a web view keeps the URL or HTML it was asked to load and shows nothing but a page
// of the device's own server (http://localhost), which it fetches; its
// scroll view is a subview, as on iOS. Loading ends at once. The host's `link TEXT` follows the link of the
// loaded HTML whose text is TEXT, through the navigation delegate as a tapped link.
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

		public virtual WKUserContentController UserContentController { get; set; } = new WKUserContentController ();

		public virtual string ApplicationNameForUserAgent { get; set; }

		public virtual WKPreferences Preferences { get; set; } = new WKPreferences ();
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
			HtmlString = htmlString;
			var navigation = new WKNavigation ();
			NavigationDelegate?.DidFinishNavigation (this, navigation);
			return navigation;
		}

		/// <summary>The page of the address becomes the one shown, after those shown before it; loading ends at
		/// once and the navigation delegate is told it finished.</summary>
		public virtual WKNavigation LoadRequest (NSUrlRequest request)
		{
			Url = request?.Url;
			HtmlString = null;
			history.RemoveRange (current + 1, history.Count - current - 1);
			history.Add (request);
			current = history.Count - 1;
			HtmlString = FetchFromDevice (Url);
			var navigation = new WKNavigation ();
			NavigationDelegate?.DidFinishNavigation (this, navigation);
			return navigation;
		}

		public virtual void StopLoading () => IsLoading = false;

		/// <summary>The HTML last loaded with LoadHtmlString (null after a request): what the page shows.</summary>
		public string HtmlString { get; private set; }

		static readonly System.Text.RegularExpressions.Regex Anchor = new System.Text.RegularExpressions.Regex ("<a\\s[^>]*href\\s*=\\s*[\"']([^\"']*)[\"'][^>]*>(.*?)</a>", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);

		/// <summary>The page's text as a reader sees it: the loaded HTML without its tags.</summary>
		public string PageText => HtmlString == null ? null : System.Text.RegularExpressions.Regex.Replace (System.Net.WebUtility.HtmlDecode (System.Text.RegularExpressions.Regex.Replace (System.Text.RegularExpressions.Regex.Replace (HtmlString, "<img\\s[^>]*src\\s*=\\s*[\"']([^\"']*)[\"'][^>]*>", "[image $1] "), "<[^>]+>", " ")), "\\s+", " ").Trim ();

		/// <summary>The pages loaded with LoadRequest, in order, and the one shown among them (stand-in only).</summary>
		readonly System.Collections.Generic.List<NSUrlRequest> history = new System.Collections.Generic.List<NSUrlRequest> ();
		int current = -1;

		public virtual bool CanGoBack => current > 0;

		public virtual bool CanGoForward => current >= 0 && current < history.Count - 1;

		/// <summary>Shows the page before the one shown; the navigation delegate is told it finished.</summary>
		public virtual WKNavigation GoBack () => Go (-1);

		/// <summary>Shows the page after the one shown; the navigation delegate is told it finished.</summary>
		public virtual WKNavigation GoForward () => Go (1);

		WKNavigation Go (int step)
		{
			if (current + step < 0 || current + step >= history.Count)
				return null;
			current += step;
			Url = history [current]?.Url;
			HtmlString = null;
			return Reload ();
		}

		/// <summary>Loads the page shown again: the navigation delegate is told it finished.</summary>
		public virtual WKNavigation Reload ()
		{
			if (Url == null && HtmlString == null)
				return null;
			var navigation = new WKNavigation ();
			NavigationDelegate?.DidFinishNavigation (this, navigation);
			return navigation;
		}

		/// <summary>The host's `link TEXT`: the topmost web view on the screen whose HTML has a link with that text
		/// follows it: its navigation delegate decides on it as a tapped link, and an allowed link loads.</summary>
		internal static string FollowLink (string text)
		{
			var window = UIApplication.SharedApplication?.KeyWindow;
			var views = new System.Collections.Generic.List<WKWebView> ();
			Collect (window, views);
			for (int i = views.Count - 1; i >= 0; i--) {
				var view = views [i];
				foreach (System.Text.RegularExpressions.Match m in Anchor.Matches (view.HtmlString ?? "")) {
					if (System.Net.WebUtility.HtmlDecode (System.Text.RegularExpressions.Regex.Replace (m.Groups [2].Value, "<[^>]+>", "")).Trim () != text)
						continue;
					var request = new NSUrlRequest (ResolveLink (view.Url, System.Net.WebUtility.HtmlDecode (m.Groups [1].Value)));
					var action = new WKNavigationAction { NavigationType = WKNavigationType.LinkActivated, Request = request };
					var decider = view.NavigationDelegate ?? new WKNavigationDelegate ();
					decider.DecidePolicy (view, action, policy => {
						if (policy == WKNavigationActionPolicy.Allow)
							view.LoadRequest (request);
					});
					return null;
				}
			}
			return "No link on the screen reads \"" + text + "\".";
		}

		static void Collect (UIView view, System.Collections.Generic.List<WKWebView> views)
		{
			if (view == null || view.Hidden || view.Alpha <= 0.01f)
				return;
			var web = view as WKWebView;
			if (web != null)
				views.Add (web);
			foreach (var v in view.Subviews)
				Collect (v, views);
		}

		/// <summary>A page of the device's own web server (http://localhost) loads as a browser loads it: its
		/// HTML is what the web view shows (an error answer shows its body, often nothing). Other addresses load
		/// no page here.</summary>
		static string FetchFromDevice (NSUrl url)
		{
			Uri uri;
			if (url == null || !Uri.TryCreate (url.AbsoluteString, UriKind.Absolute, out uri) || uri.Scheme != "http" || uri.Host != "localhost")
				return null;
			try {
				using (var client = new System.Net.WebClient ())
					return client.DownloadString (uri);
			} catch (System.Net.WebException e) {
				var response = e.Response as System.Net.HttpWebResponse;
				if (response == null)
					return null;
				using (var reader = new System.IO.StreamReader (response.GetResponseStream ()))
					return reader.ReadToEnd ();
			}
		}

		/// <summary>A link's address as a browser takes it: relative to the address of the page it is on.</summary>
		static NSUrl ResolveLink (NSUrl page, string href)
		{
			Uri baseUri, resolved;
			if (page != null && Uri.TryCreate (page.AbsoluteString, UriKind.Absolute, out baseUri) && !Uri.TryCreate (href, UriKind.Absolute, out resolved) && Uri.TryCreate (baseUri, href, out resolved))
				return new NSUrl (resolved.AbsoluteUri);
			return new NSUrl (href);
		}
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
