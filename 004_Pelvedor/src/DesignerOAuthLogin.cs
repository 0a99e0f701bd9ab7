/*
 * Shows a web view that loads a sign-in URL and checks each finished page for a result after a '#'
 * in its address. On a result page the key-value pairs go to the extended callback as a
 * dictionary, or else the first pair's value goes to the plain callback, and the controller then
 * closes itself. Pages with no '#' are shown to the user. Failed loads reload the first request. A
 * busy view covers the screen from a load's start until a page is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UIKit;
using Foundation;
using CoreGraphics;
using CoreFoundation;
using ObjCRuntime;

namespace Pelvedor
{
	public class DesignerOAuthLogin : UIViewController
	{
		UIWebView webView;
		private DWBusyView busyView;
		Action<string> onResult;
		Action<Dictionary<string,string>> onResultExtended;
		string url;
		int loading;
		/// <summary>
		/// Set by Hide so the pop or dismiss runs once, even though the ViewWillDisappear it
		/// triggers calls Hide again.
		/// </summary>
		bool closed;
		/// <summary>
		/// Counts reloads after load errors; once it reaches three, the next error is shown
		/// instead.
		/// </summary>
		int retryCount;
		NSUrlRequest initialRequest;

		/// <summary>
		/// When onResultExtended is given, result pages go to it instead of onResult; onResult is
		/// still called with null for an error page without a '#'.
		/// </summary>
		public DesignerOAuthLogin (string url,Action<string> onResult,Action<Dictionary<string,string>> onResultExtended=null)
		{
			this.url =url;
			this.onResult = onResult;
			this.onResultExtended = onResultExtended;
		}
		public DesignerOAuthLogin (IntPtr ptr):base(ptr)
		{
		}

		void CreateWebview ()
		{
			webView = new UIWebView (CGRect.Empty);
			webView.TranslatesAutoresizingMaskIntoConstraints = false;
			View.AddSubview (webView);
			var views = NSDictionary.FromObjectsAndKeys (new NSObject []{ webView }, new NSObject[] { new NSString("webview") });
			View.AddConstraints (NSLayoutConstraint.FromVisualFormat ("H:|[webview]|", NSLayoutFormatOptions.DirectionLeadingToTrailing, null, views));
			View.AddConstraints (NSLayoutConstraint.FromVisualFormat ("V:|[webview]|", NSLayoutFormatOptions.DirectionLeadingToTrailing, null, views));
		}
		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			CreateWebview ();
			webView.ClipsToBounds = false;
			webView.ScrollView.ClipsToBounds = false;
			webView.ScalesPageToFit = true;
			webView.LoadStarted += HandleLoadStarted;
			webView.LoadFinished += HandleLoadFinished;
			webView.LoadError += HandleLoadError;
			Console.WriteLine (url);
			initialRequest = new NSUrlRequest (new NSUrl(url));
			webView.LoadRequest(initialRequest);
		}

		void HandleLoadStarted (object sender, EventArgs e)
		{
			loading++;
			Console.WriteLine ("CALLED");
			if (busyView == null)
			{
				ShowLoadingScreen();
			}
		}

		void HandleLoadFinished (object sender, EventArgs e)
		{
			loading--;
			var currentURI = webView.Request.MainDocumentURL;
			var urlToOpen = currentURI.AbsoluteString;
			// Example: '.../done#access_token=abc&expires=3600' splits into the address and
			// 'access_token=abc&expires=3600'; with no '#' only one piece remains.
			var bits = urlToOpen.Split (new string[]{ "#" }, StringSplitOptions.RemoveEmptyEntries);
			if (bits.Length == 1) {
				// A page without a result (the log-in form itself) is shown to the user.
				HideLoadingScreen ();
				//when nothing after the hash we need to see if an error occured
				if (urlToOpen.Contains ("error")) {
					if (onResult != null) {
						onResult (null);
					}
				}
				return;
			}
			var withoutHash = bits [bits.Length - 1];
			// A '?' right after the '#' is dropped so the first key has no prefix.
			if (withoutHash.StartsWith ("?"))
				withoutHash = withoutHash.Substring (1, withoutHash.Length-1);

			var parameters = withoutHash.Split (new[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
			if (onResultExtended != null) {
				Dictionary<string, string> dictionary = new Dictionary<string, string> ();
				foreach (var param in parameters) {
					// A pair without '=' maps to an empty string, and a repeated key keeps its
					// last value.
					var kv = param.Split ('=');
					var str = kv [0];
					var value = kv.Length > 1 ? kv [1] : string.Empty;
					dictionary [str] = value;
				}
				onResultExtended (dictionary);
				return;
			}

			if (onResult != null) {
				// A zero-second timer runs the callback and Hide on a later run-loop pass, not
				// inside the load event. Only the first pair's value is passed: for the example
				// above onResult gets 'abc', and a pair without '=' gives null.
				NSTimer.CreateScheduledTimer (0, (t) => {
					if (parameters [0].Contains ("&")) {
						onResult (parameters [0].Split ('&') [0].Split ('=')[1]);
					} else {
						onResult (parameters [0].Split ('=').ElementAtOrDefault (1));
					}
					Hide ();
				});
			}
		}

		void HandleLoadError (object sender, UIWebErrorArgs e)
		{
			loading--;
			if (e.Error != null) {
				Console.WriteLine (e.Error.LocalizedDescription);
				// The first three errors each reload; the fourth shows an alert whose OK button
				// closes the controller.
				if (retryCount >= 3)
				{
					HideLoadingScreen ();
					var alert = UIAlertController.Create(""+e.Error.LocalizedDescription,"",UIAlertControllerStyle.Alert);
					alert.AddAction(UIAlertAction.Create(L.S["BUTTON_Ok"], UIAlertActionStyle.Default, (obj) => {
						Hide();
					}));
					this.PresentViewController(alert,false,()=>{
						this.View.Window.RootViewController.View.AccessibilityElementsHidden = true;
					});
				}
				else
				{
					retryCount++;
					webView.LoadRequest (this.initialRequest);
				}
			}
		}

		void ShowLoadingScreen ()
		{
			CGRect frame = webView.Frame;
			// Moves the web view up by the view's height so it is out of sight while the busy view
			// covers the screen.
			frame.Y -= this.View.Frame.Height;
			webView.Frame = frame;

			busyView = new DWBusyView { Frame = View.Bounds, AutoresizingMask = UIViewAutoresizing.FlexibleDimensions };
			View.AddSubview (busyView);
		}

		void HideLoadingScreen ()
		{
			if(busyView == null)
				return;
			busyView.RemoveFromSuperview ();
			busyView = null;
		}

		/// <summary>
		/// Exported so Objective-C code can call it through the selector 'Hide'.
		/// </summary>
		[Foundation.Export("Hide")]
		void Hide ()
		{
			if (closed)
				return;
			closed = true;
			HideLoadingScreen ();
			if (this.NavigationController != null)
				this.NavigationController.PopViewController (false);
			else
				DismissViewController(false,null);
		}

		public override void ViewWillDisappear (bool animated)
		{
			Hide ();
			base.ViewWillDisappear (animated);
		}
	}
}
