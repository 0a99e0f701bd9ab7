using System;
using System.Collections.Generic;
using Pelvedor;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web;
using System.Collections.ObjectModel;
using WebKit;
using ObjCRuntime;
using System.Linq;
using Foundation;
using UIKit;

namespace Pelvedor {
	/// <summary>
	/// Screen that hosts custom HTML and JavaScript content in a WKWebView and acts as its own
	/// ICustomJSBrowser.
	/// </summary>
	[Widget ("PhoneGap")]
	[Widget ("CustomJS", 0, "default")]
	[PelvedorID ("286C0035-E6A2-4001-8E2E-A436C3307B25", "CustomJS")]
	internal class CustomJSViewController : WidgetBase , ISupportsLiveUpdate , IAMNextPrevious, IAMUpdateable, ICustomJSBrowser {
		private ReadOnlyCollection<CMSListContent> collection;
		private bool unparking;
		private object previous;

		private CustomJSHost jsHost;

		private ICustomJSBrowser jsBrowser;

		private string lastProps;

		internal WKWebView webview;

		private string lastContent;

		private class CSJNavigationDelegate : WKNavigationDelegate
		{
			CustomJSHost currentHost;
			public CustomJSHost host {
				set {
					currentHost = value;
				}
			}
			/// <summary>
			/// Every navigation is allowed; user-clicked links are also handed to the host, so they
			/// load in the view as well.
			/// </summary>
			public override void DecidePolicy (WKWebView webView, WKNavigationAction navigationAction, Action<WKNavigationActionPolicy> decisionHandler)
			{
				if (navigationAction.NavigationType == WKNavigationType.LinkActivated) {
					currentHost.TryOpenUrl (navigationAction.Request.Url);
				}
				// WebKit requires the handler to be called exactly once per navigation action.
				decisionHandler (WKNavigationActionPolicy.Allow);
			}

			public override void DidFinishNavigation (WKWebView webView, WKNavigation navigation)
			{
				// The ready flag is set before the event so that handlers of "AMReady" already see
				// the page as ready.
				currentHost.IsDataReady = true;
				currentHost.Fire ("AMReady");
			}
		}

		private class CSJUIDelegate : WKUIDelegate {
			CustomJSHost currentHost;
			public CustomJSHost host {
				set {
					currentHost = value;
				}
			}

			/// <summary>
			/// The completion handler is deferred until the box is dismissed; the page stays
			/// blocked while the message is shown.
			/// </summary>
			public override void RunJavaScriptAlertPanel (WKWebView webView, string message, WKFrameInfo frame, Action completionHandler)
			{
				var alert = UIAlertController.Create (currentHost.Plugin.Name, message, UIAlertControllerStyle.Alert);
				alert.AddAction (UIAlertAction.Create ("OK", UIAlertActionStyle.Default, delegate {
					completionHandler(); 
				}));
				currentHost.CurrentWindow.PresentViewController (alert, true, null);
			}

			public override void RunJavaScriptConfirmPanel (WKWebView webView, string message, WKFrameInfo frame, Action<bool> completionHandler)
			{
				var alert = UIAlertController.Create (currentHost.Plugin.Name, message, UIAlertControllerStyle.Alert);
				// Only the Yes button counts as confirmation; No resolves the confirm as false.
				alert.AddAction (UIAlertAction.Create ("No", UIAlertActionStyle.Cancel, delegate {
					completionHandler(false);
				}));
				alert.AddAction (UIAlertAction.Create ("Yes", UIAlertActionStyle.Default, delegate {
					completionHandler(true);
				}));
				currentHost.CurrentWindow.PresentViewController (alert, true, null);
			}

			public override void RunJavaScriptTextInputPanel (WKWebView webView, string prompt, string defaultText, WKFrameInfo frame, Action<string> completionHandler)
			{
				// Prompts are always answered with null, so the page's prompt() gets no text.
				completionHandler (null);
			}
		}

		internal CustomJSHost Host {
			set {
				jsHost = value;
			}
		}

		internal ICustomJSBrowser Browser {
			set {
				jsBrowser = value;
			}
		}

		internal bool HideNavigationBar{
			set{
			}
		}

		internal bool IsDataReady {
			get;
			private set;
		}

		private UIBarButtonItem backButton;

		/// <summary>
		/// The screen opened from this one's page, if any; back goes to it first.
		/// </summary>
		private CustomJSViewController child;

		private bool CanGoBack => child != null;

		/// <summary>
		/// The item a live update last brought; null while the screen shows its own item.
		/// </summary>
		internal ApplicationItem LiveUpdatedApplicationItem { get; private set; }

		/// <summary>
		/// True once the screen was popped off the navigation stack.
		/// </summary>
		internal bool IsFinished { get; private set; }

		/// <summary>
		/// The widget's own item: what the page's alerts are titled with.
		/// </summary>
		internal ApplicationItem Plugin => ApplicationItem;

		/// <summary>
		/// The host the page talks to.
		/// </summary>
		internal CustomJSHost javaScriptHost => jsHost;

		/// <summary>
		/// The start parameters handed to the page (orientation, safe top, size ...).
		/// </summary>
		internal System.Json.JsonObject Params { get; set; }

		/// <summary>
		/// Makes the screen's views: the web view and its back button.
		/// </summary>
		internal void CreateWidget() {
			AMSetupControlsIfNeeded();
		}

		/// <summary>
		/// Starts the page: sets up host and browser as on a first appearance.
		/// </summary>
		internal void StartWidget() {
			ViewDidStart();
		}

		private void TriggerEvent(string eventName) {
			jsHost?.Fire(eventName);
		}

		/// <summary>
		/// Ends this screen's transition by taking it off the navigation stack without animation.
		/// </summary>
		private void AMFixPreviousTransition() {
			if (NavigationController != null && NavigationController.TopViewController == this)
				NavigationController.PopViewController(false);
		}

		private static string PropertiesOf(ApplicationItem item) {
			var properties = item.CustomProperties;
			if (properties == null)
				return null;
			return JsonConvert.SerializeObject(properties.AllKeys.ToDictionary(k => k, k => properties[k]));
		}

		/// <summary>
		/// Once the page is ready, the page handles back itself through the "backButton" event;
		/// before that, native back is used.
		/// </summary>
		private void FireBackButtonClicked(){
			if(IsDataReady){
				try{
					TriggerEvent("backButton");
				} catch(Exception ex){
					Debug.LogError(Services.MessageType.Service, "Error firing backbutton event: {0}", ex);
				}
			} else {
				InternalGoBack();
			}
		}

		internal bool CacheWebView { 
			get {
				// The web view is cached only when the screen is not showing live-updated content.
				return LiveUpdatedApplicationItem==null;
			}
		}
		internal void MoveBrowserTo(CustomJSViewController other){
		}
		internal void GoBack() {
			// The flag is cleared first so a later back tap does not send the event to a page that
			// is leaving.
			IsDataReady = false;

			if(CanGoBack) {
				InternalGoBack();
			} else {
				
				NavigationController?.PopViewController(true);
			}
		}

		internal void UpdateCurrentCollection() {
		}
		
		private void InternalGoBack() {
			// Back is delegated down to the innermost child screen.
			if(child != null) {
				child.InternalGoBack();
				return;
			}
			AMFixPreviousTransition();

			CleanUp ();
		}
		
		internal void InitializeBrowser(string loadpage) {
			InitializeBrowserInternal(loadpage, previous);
		}

		private void InitializeBrowserInternal(string loadpage, object previous) {
			lastProps = null;

			// The browser made for this start takes the place of the one on the screen and talks
			// to this start's host.
			foreach (var shown in View.Subviews.OfType<WKWebView>().Where(v => v != webview).ToArray())
				shown.RemoveFromSuperview();
			webview.NavigationDelegate = new CSJNavigationDelegate { host = jsHost };
			webview.UIDelegate = new CSJUIDelegate { host = jsHost };
			View.AddSubview(webview);

			LoadStartPage();
		}

		private void LoadStartPage() {
			webview.LoadRequest(new NSUrlRequest(new NSUrl(jsHost.BaseUrl + "/index.html")));
		}
		
		public virtual System.Collections.IList CurrentCollection => collection;

		public virtual object CurrentItem => previous;

		public void PerformUpdate(ApplicationItem target, PropertyBag changes) {
			LiveUpdatedApplicationItem = target;
			BeginInvokeOnMainThread(() => {
				UpdateFromApplicationItem(target);
			});
		}

		public virtual void UpdateFromApplicationItem(ApplicationItem newItem) {
			// New content reloads the whole page and skips the property check; only with unchanged
			// content do property changes fire "update".
			if(lastContent != newItem["Content"]) {
				lastContent = newItem["Content"];
				jsBrowser.LoadPage(lastContent, "application/x-pelvedor-widget+zip");

			} else 
			if(lastProps != PropertiesOf(newItem)) {
				lastProps = PropertiesOf(newItem);
				TriggerEvent("update");
			}
		}
		protected override void AMSetupControls() {
			var pl = Theme != null ? Theme.NavigationBarTintColor : null;


			WKWebViewConfiguration wc = new WKWebViewConfiguration();
			// The same handler type serves both custom schemes, so "am" and "amr" URLs go back to
			// this screen.
			wc.SetUrlSchemeHandler (new CSJURLSchemeHandler (this), (NSString)"am");
			wc.SetUrlSchemeHandler (new CSJURLSchemeHandler (this), (NSString)"amr");

			webview = new WKWebView (View.Bounds, wc);
			webview.BackgroundColor = pl == null ? UIColor.White : pl;
		
			// The delegates take the host at creation, so jsHost must already be set, as
			// ViewDidStart does.
			webview.NavigationDelegate = new CSJNavigationDelegate { host = jsHost };

			webview.UIDelegate = new CSJUIDelegate { host = jsHost };

			webview.AddObserver ((NSString)"title", NSKeyValueObservingOptions.Old | NSKeyValueObservingOptions.New, delegate(NSObservedChange change) {
				
			});

			View.BackgroundColor = UIColor.White;
			View.AddSubview (webview);

			backButton = new UIBarButtonItem("Back", UIBarButtonItemStyle.Plain, delegate{
				FireBackButtonClicked();
			});
			NavigationItem.LeftBarButtonItem = backButton;
			// The items array holds only the single back button.
			NavigationItem.LeftBarButtonItems = new UIBarButtonItem [] { backButton };


		}
		public override void ViewWillDisappear (bool animated)
		{
			base.ViewWillDisappear (animated);
			// Finished only when popped off the navigation stack, not when covered by another
			// screen.
			IsFinished = this.IsMovingFromParentViewController;

		}

		internal override void CleanUp ()
		{
			// The web view is disposed on the main thread because UIKit objects must be released
			// there.
			InvokeOnMainThread (delegate {
				webview.Dispose ();
			});
			base.CleanUp ();
		}
		
		private void ClearWebCache(string[] urls) {
		}

		public void LoadPage(string content, string mimetype=null) {
			string prefix = "";
			webview.LoadHtmlString (content, new NSUrl(prefix));
		}

		public void ShowAlert(string message) {
			base.ShowMessage (ApplicationItem.Name, message);
		}
		public override void ViewDidAppear (bool animated) {
			base.ViewDidAppear (animated);
		}

		protected override void ViewDidStart() {
			// Browser and host are set before InitializeBrowser, so later loads reach this
			// screen's web view.
			Browser = this;
			Host = new CustomJSHost(this);
			jsHost.Plugin = Plugin;
			webview = new WKWebView (View.Bounds, new WKWebViewConfiguration ());

			InitializeBrowser(null);
		}

		EventHandler didFinishFetchingItems;

		event EventHandler IAMNextPrevious.DidFinishFetchingItems {
			add { didFinishFetchingItems += value; }
			remove { didFinishFetchingItems -= value; }
		}

		/// <summary>
		/// A page of the browser has no item before or after it; the navigator reports at once.
		/// </summary>
		void IAMNextPrevious.Initialize(ApplicationItem item) {
			didFinishFetchingItems?.Invoke(this, EventArgs.Empty);
		}

		ApplicationItem IAMNextPrevious.Next => null;

		ApplicationItem IAMNextPrevious.Previous => null;

	}
}
