// Stand-in of the iOS SDK: a web view. It keeps the page it was given to load and the scripts it was asked to
// run; there is no web engine here, so a script gives an empty string (what iOS gives for a script without a value).
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public class UIWebView : UIView
	{
		readonly List<string> scripts = new List<string> ();

		public UIWebView () { }
		public UIWebView (CGRect frame) : base (frame) { }

		public string LoadedHtml { get; private set; }
		public NSUrlRequest Request { get; private set; }
		public virtual bool ScalesPageToFit { get; set; }
		UIScrollView scrollView;
		public virtual UIScrollView ScrollView => scrollView ?? (scrollView = new UIScrollView (Bounds));

		/// <summary>The scripts run in the page, in order (stand-in only).</summary>
		public IReadOnlyList<string> EvaluatedScripts => scripts;

		public virtual UIWebViewDelegate Delegate { get; set; }
		/// <summary>Asked before each load; a load it refuses does not happen.</summary>
		public UIWebLoaderControl ShouldStartLoad { get; set; }
		public event EventHandler LoadStarted;
		public event EventHandler LoadFinished;
		public event EventHandler<UIWebErrorArgs> LoadError;

		/// <summary>Loading ends at once: the delegate and LoadFinished are told the page finished.</summary>
		public virtual void LoadHtmlString (string htmlContent, NSUrl baseUrl)
		{
			if (ShouldStartLoad != null && !ShouldStartLoad (this, new NSUrlRequest (baseUrl), UIWebViewNavigationType.Other))
				return;
			LoadedHtml = htmlContent;
			Finish ();
		}

		public virtual void LoadRequest (NSUrlRequest request)
		{
			if (ShouldStartLoad != null && !ShouldStartLoad (this, request, UIWebViewNavigationType.Other))
				return;
			Request = request;
			Finish ();
		}

		void Finish ()
		{
			LoadStarted?.Invoke (this, EventArgs.Empty);
			Delegate?.LoadStarted (this);
			Delegate?.LoadingFinished (this);
			LoadFinished?.Invoke (this, EventArgs.Empty);
		}

		/// <summary>Loads the page it holds again.</summary>
		public virtual void Reload ()
		{
			if (Request != null)
				LoadRequest (Request);
			else if (LoadedHtml != null)
				Finish ();
		}

		/// <summary>Loading ends at once here, so there is nothing left to stop.</summary>
		public virtual void StopLoading ()
		{
		}

		public virtual string EvaluateJavascript (string script)
		{
			scripts.Add (script);
			return string.Empty;
		}
		/// <summary>The page's text as a reader sees it: the loaded HTML without its scripts, styles and tags, an
		/// image as [image SRC] (stand-in only).</summary>
		public string PageText => LoadedHtml == null ? null : System.Text.RegularExpressions.Regex.Replace (System.Net.WebUtility.HtmlDecode (System.Text.RegularExpressions.Regex.Replace (System.Text.RegularExpressions.Regex.Replace (System.Text.RegularExpressions.Regex.Replace (LoadedHtml, "<(script|style)\\b.*?</\\1>", " ", System.Text.RegularExpressions.RegexOptions.Singleline | System.Text.RegularExpressions.RegexOptions.IgnoreCase), "<img\\s[^>]*src\\s*=\\s*[\"']([^\"']*)[\"'][^>]*>", "[image $1] "), "<[^>]+>", " ")), "\\s+", " ").Trim ();
	}

	public delegate bool UIWebLoaderControl (UIWebView webView, NSUrlRequest request, UIWebViewNavigationType navigationType);

	public enum UIWebViewNavigationType
	{
		LinkClicked,
		FormSubmitted,
		BackForward,
		Reload,
		FormResubmitted,
		Other
	}

	public class UIWebViewDelegate : NSObject
	{
		public virtual void LoadStarted (UIWebView webView) { }
		public virtual void LoadingFinished (UIWebView webView) { }
		public virtual void LoadFailed (UIWebView webView, NSError error) { }
	}

	public class UIWebErrorArgs : EventArgs
	{
		public UIWebErrorArgs (NSError error) { Error = error; }
		public NSError Error { get; }
	}
}
