/*
 * Shows a web page in a WKWebView with a toolbar for back, forward and reload. ViewDidLoad reads
 * the item's CanOpenExternal and mustForceDesktopVersion options and builds the configuration with
 * its scripts. It then makes the toolbar and loads the address given to the constructor, or else
 * the item's Url property, showing an error when there is none. The web view stays hidden until
 * the navigation delegate reports a finished load; then UpdateProgress shows it and UpdateButtons
 * enables back and forward as the history allows. PreInitializeWidget gives an item's missing
 * options their defaults.
 */
using System;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using Pelvedor.API;
using Pelvedor.Controls;
using UIKit;

using WebKit;

namespace Pelvedor
{
	[Widget ("Reviews")]
	[Widget ("Reservation")]
	[Widget ("WebPage")]
	[Widget ("StoreDesigner")]
	[Widget ("WebshopUrl")]
	[PelvedorID ("5A2A5090-3A6A-494E-B41E-BEC8EEE83D24")]
	[PelvedorID ("D131487F-A7D0-4F9A-A5DE-9E1D030036C6")]
	[Preserve(AllMembers=true)]
	class LinkViewController : WidgetBase
	{

		string url;

		internal const string ShowPreviousAndNextButtonsProperty = "PrevNextButtons";
		internal const string OpenInExternalBrowserProperty = "CanOpenExternal";
		internal const string CacheBehaviourProperty = "CacheBehaviour";

		WKWebView browserView;

		UIBarButtonItem btnPrevious;
		UIBarButtonItem btnNext;
		UIBarButtonItem btnReload;
		UIBarButtonItem loadIndicator;
		UIToolbar _toolbar;

		UIView loadingView;
		UIActivityIndicatorView centerIndicator;

		bool didOpenExternalUrl = false;
		bool didOpenExternalUrlDoubleCheck = false;

		bool didChangeVideoElement;
		bool loadingFirstPage = false;

		bool _mustShowNav = false;
		bool _hideNav = false;
		/// <summary>
		/// Setting true removes the left button and the right buttons; false leaves them as they
		/// are.
		/// </summary>
		internal bool HasNavigationBar {
			set {
				if (value) {
					NavigationItem.LeftBarButtonItem = null;
					NavigationItem.RightBarButtonItems = new UIBarButtonItem[0];
				}
			}
		}

		public LinkViewController ()
		{
			Console.WriteLine ("The hell");
		}

		public LinkViewController (string url)
		{
			// This address takes precedence over the item's Url property in ViewDidLoad.
			this.url = url;

		}

		public LinkViewController (IntPtr ptr)
			:base(ptr)
		{

		}
		public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear (animated);
			AfterShowAction?.Invoke ();
		}
		public override void ViewWillAppear (bool animated)
		{
			base.ViewWillAppear (animated);

			// When the previous controller is MenuController, the item's defaults are filled in
			// and the main and secondary views reload. The page also reloads, and the layout
			// extends under the bars.
			if (previousController.TypeName == "MenuController") {
				PreInitializeWidget (ApplicationItem);
				MainView.DefaultMainView?.Reload ();
				MainView.SecondaryView?.Reload ();
				browserView.Reload ();
				EdgesForExtendedLayout = UIRectEdge.All;
				ExtendedLayoutIncludesOpaqueBars = true;
			}
			
			// The bar is shown first and hidden again only when _hideNav is set.
			NavigationController.SetNavigationBarHidden (false, animated);
			if (_hideNav) {

				NavigationController.SetNavigationBarHidden (true, animated);

			}
		}

		public override void ViewWillDisappear (bool animated)
		{
			base.ViewWillDisappear (animated);
		}

		void ShowEmptyUrlError ()
		{
			// The error view is shown on the main thread; the indicator is stopped only if it was
			// made.
			UIApplication.SharedApplication.InvokeOnMainThread (() => ShowErrorView ("Deze pagina is niet te laden, bekijk het later opnieuw"));

			if (centerIndicator != null) {
				centerIndicator.StopAnimating ();
			}
		}

		public override void ViewDidLoad ()
		{
			IgnorePager = true;
			var mustForceDesktopVersion = false;
			if (ApplicationItem != null) {
				// Values are turned into text and given to Boolean.Parse, so "True" or "false" in
				// any case work and other text throws. The bool defaults from PreInitializeWidget
				// print as True or False and parse.
				if (ApplicationItem.Properties.ContainsKey ("CanOpenExternal")) {
					//We have one that is true or false;
					if (Boolean.Parse (ApplicationItem.Properties ["CanOpenExternal"].ToString ())) {
						didOpenExternalUrl = true;
					}
				}
				if (ApplicationItem.Properties.ContainsKey ("mustForceDesktopVersion")) {
					//We have one that is true or false;
					if (Boolean.Parse (ApplicationItem.Properties ["mustForceDesktopVersion"].ToString ())) {
						mustForceDesktopVersion = true;
					}
				}

			}

			// The loading view and its indicator are made only when the view is taller than
			// Container.MapShortToActualHeight(716); otherwise centerIndicator stays null.
			if (Container.MapShortToActualHeight (716) < View.Frame.Height) {
				loadingView = View.SimpleView (viewWithTag => AdjustSingleWebsiteHeight ());
				centerIndicator = loadingView.ActivityIndicator (height: 100);

			}

			var config = new WKWebViewConfiguration ();
			if (_mustShowNav) {
				this.HasNavigationBar = false;
				var b = new UIBarButtonItem (UIBarButtonSystemItem.Cancel, (s, e) => {
					DismissViewController (true, null);
				});
				b.TintColor = UIColor.Gray;
				NavigationItem.LeftBarButtonItem = b;
			}
			var fn = @"function fastscroll(){window.scrollTo(0,10);} window.onload = fastscroll;";
			// The script runs at document end in the main frame only, and scrolls the page to y 10
			// when the window's load event fires.
			var script = new WKUserScript (new NSString (fn), WKUserScriptInjectionTime.AtDocumentEnd, true);
			config.UserContentController.AddUserScript (script);
			// Desktop mode adds a viewport tag that fixes the page width at 1080 pixels and the
			// scale at 0.1. It also names the app Chrome in the user agent and allows fonts down
			// to 5 points.
			if (mustForceDesktopVersion) {
				fn = "var meta = document.createElement('meta'); meta.name = 'viewport'; meta.content = 'width=1080px; initial-scale=0.1'; document.getElementsByTagName('head')[0].appendChild(meta);";
				script = new WKUserScript (new NSString (fn), WKUserScriptInjectionTime.AtDocumentEnd, true);
				config.UserContentController.AddUserScript (script);
				config.ApplicationNameForUserAgent = "Chrome";
				var webpref = new WKPreferences ();
				webpref.MinimumFontSize = 5;
				webpref.TextInteractionEnabled = true;
				config.Preferences = webpref;
			}
			if (url == null && ApplicationItem != null)
				url = ApplicationItem ["Url"];
			CreateToolbar ();
			// The toolbar must exist first, since its height decides the web view's. The web view
			// starts 49 points above the view and is 49 taller, so its bottom meets the toolbar.
			// On a 600-point view with a 44-point toolbar, bar is 556, and the frame starts at -49
			// and is 605 high.
			var bar = View.Frame.Height - _toolbar.Frame.Height;
			browserView = new WKWebView (new CGRect (0, -49, View.Frame.Width, bar+49), config) {
				ContentMode = UIViewContentMode.ScaleAspectFit,
			};
			browserView.ScrollView.Bounces = !mustForceDesktopVersion;
			browserView.ScrollView.Scrolled += (s, e) => 
				HandleScrollViewDidScroll ();

			// Hidden until LoadFinished, when UpdateProgress(false) shows it.
			browserView.Hidden = true;
			View.Add(browserView);
			var navigationDelegate = new MyNavigationDelegate { CanOpenUrlAction = link => false, OpenUrlAction = link => { } };
			navigationDelegate.LoadFinished += (s, e) => {
				UpdateProgress (false);
				UpdateButtons (false);
			};
			browserView.NavigationDelegate = navigationDelegate;

			if (url != null) {
				var nsurl = new NSUrl (url);
				var request = new NSUrlRequest (nsurl);
				browserView.LoadRequest (request);
				didChangeVideoElement = true;
				loadingFirstPage = true;
			} else {
				ShowEmptyUrlError ();
			}
			// Runs before any load finishes, so back and forward start disabled and the toolbar is
			// coloured at once.
			UpdateButtons (false);
		}

		void HandleScrollViewDidScroll ()
		{
		}

		void UpdateProgress (bool showIndicator)
		{
			// false turns the load indicator off and clear. The web view shows while showIndicator
			// is false and hides while it is true.
			if (!showIndicator) {
				loadIndicator.Enabled = false;

				loadIndicator.TintColor = UIColor.Clear;
			}

			browserView.Hidden = showIndicator;

		}

		void UpdateButtons (bool showIndicator)
		{
			// After a load, reload is disabled and back and forward follow the web view's history.
			// The colours are taken from LoadingView.backgroundColor and its contrast colour on
			// every call.
			if (!showIndicator) {
				btnReload.Enabled = false; 
				btnPrevious.Enabled = browserView.CanGoBack;
				btnNext.Enabled = browserView.CanGoForward;
				loadIndicator.Enabled = false;
			}

			btnReload.TintColor = LoadingView.backgroundColor.ContrastColor().UIColor;
			btnPrevious.TintColor = btnReload.TintColor;
			btnNext.TintColor = btnReload.TintColor;
			_toolbar.BackgroundColor = LoadingView.backgroundColor.UIColor;
			loadIndicator.TintColor = LoadingView.backgroundColor.ContrastColor().UIColor;
			SetNavBarIconStyle();
			SetNavBarStyle();
		}

		public override void SetToolbarItems(UIBarButtonItem[] items, bool animated) {
			base.SetToolbarItems (items, animated);
		}

		internal override void CleanUp()
		{
			// Loading stops before the references are dropped and before base cleanup.
			if (browserView != null) {
				browserView.StopLoading ();
			}
			browserView = null;
			btnNext = null;
			btnPrevious = null;
			btnReload = null;
			_toolbar = null;
			loadingView = null;
			centerIndicator = null;
			WidgetId = null;
			
			base.CleanUp();

		}

		internal static void PreInitializeWidget(ApplicationItem item) {
			var props = item.Properties;
			// Only missing keys are set, so an item's own values stay. The defaults are viewable
			// true, and caching, previous/next buttons and desktop mode false.
			if (!props.ContainsKey(WidgetBase.RequestedViewablePropertyName)) {
				props[WidgetBase.RequestedViewablePropertyName] = true;
			}
			
			if (!props.ContainsKey(LinkViewController.CacheBehaviourProperty)) {
				props[LinkViewController.CacheBehaviourProperty] = false;
			}
			if (!props.ContainsKey(LinkViewController.ShowPreviousAndNextButtonsProperty)) {
				
				props[LinkViewController.ShowPreviousAndNextButtonsProperty] = false;
			}
			if (!props.ContainsKey ("mustForceDesktopVersion")) {

				props ["mustForceDesktopVersion"] = false;
			}
			// A missing CanOpenExternal key always ends as false, since the lookup below then
			// finds nothing.
			if (!props.ContainsKey(LinkViewController.OpenInExternalBrowserProperty)) {
				object canOpenExternal;
				if (props.TryGetValue("CanOpenExternal", out canOpenExternal) && true.Equals(canOpenExternal)) {
					//We have one that is true
					props[LinkViewController.OpenInExternalBrowserProperty] = true;
				} else {
					props[LinkViewController.OpenInExternalBrowserProperty] = false;
				}
			}
		}

		/// <summary>
		/// The bar under the page: back, forward, reload and the load indicator.
		/// </summary>
		void CreateToolbar ()
		{
			// A 44-point bar along the bottom, kept at full width and on the bottom edge as the
			// view resizes.
			_toolbar = new UIToolbar (new CGRect (0, View.Frame.Height - 44, View.Frame.Width, 44)) {
				AutoresizingMask = UIViewAutoresizing.FlexibleWidth | UIViewAutoresizing.FlexibleTopMargin
			};
			// The null-conditional calls make a tap after CleanUp, when browserView is null, do
			// nothing.
			btnPrevious = new UIBarButtonItem (UIBarButtonSystemItem.Rewind, (s, e) => browserView?.GoBack ());
			btnNext = new UIBarButtonItem (UIBarButtonSystemItem.FastForward, (s, e) => browserView?.GoForward ());
			btnReload = new UIBarButtonItem (UIBarButtonSystemItem.Refresh, (s, e) => browserView?.Reload ());
			loadIndicator = new UIBarButtonItem (new UIActivityIndicatorView (UIActivityIndicatorViewStyle.Gray));
			// The flexible space pushes the load indicator and reload button to the right end.
			_toolbar.SetItems (new [] { btnPrevious, btnNext, new UIBarButtonItem (UIBarButtonSystemItem.FlexibleSpace), loadIndicator, btnReload }, false);
			View.AddSubview (_toolbar);
		}

		/// <summary>
		/// The loading view fills the view above the toolbar.
		/// </summary>
		void AdjustSingleWebsiteHeight ()
		{
			// Called from the SimpleView callback set in ViewDidLoad. The loading view fills the
			// width and the height above the toolbar, or the full height when there is no toolbar.
			if (loadingView != null)
				loadingView.Frame = new CGRect (0, 0, View.Frame.Width, View.Frame.Height - (_toolbar != null ? _toolbar.Frame.Height : 0));
		}

		/// <summary>
		/// Shows the page over the screen in front, with its own navigation bar.
		/// </summary>
		internal void LaunchAsWindow()
		{
			UIHelper.Present(new UINavigationController(this));
		}
	}
}
