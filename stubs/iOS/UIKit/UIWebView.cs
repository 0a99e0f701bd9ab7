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

		/// <summary>The scripts run in the page, in order (stand-in only).</summary>
		public IReadOnlyList<string> EvaluatedScripts => scripts;

		public virtual void LoadHtmlString (string htmlContent, NSUrl baseUrl) => LoadedHtml = htmlContent;
		public virtual void LoadRequest (NSUrlRequest request) => Request = request;

		public virtual string EvaluateJavascript (string script)
		{
			scripts.Add (script);
			return string.Empty;
		}
	}
}
