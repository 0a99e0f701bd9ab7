/*
 * Runs an OAuth 1 login in a web view. PreInitializeWidget must run before the constructor, which
 * reads the stored item to build the service provider. ViewDidStart awaits the request token,
 * points the web view at the provider's authorization URL with that token and a callback, and then
 * wires the load events. A busy view covers the page from load start to load finish, and CleanUp
 * unhooks the events.
 */
using System;
using Foundation;
using UIKit;
using System.Collections.Generic;

namespace Pelvedor
{
	[PelvedorID("196555D7-6528-4419-AF64-DD7F9670EC90")]
	[Widget("OAuthLogin")]
    class OAuthLoginController : WidgetBase
    {
		UIWebView webView;
		DWBusyView busyView;
		NSUrlRequest initialRequest;
		int retryCount;
	
        public OAuthLoginController(nint ptr) : base (ptr)
        {}

        public OAuthLoginController() : base()
        {
			// The item being opened (see PreInitializeWidget) names the provider: an OAuth 1 one.
			if (preInitializedItem != null)
				ServiceProvider = new OAuth1ServiceProvider(preInitializedItem.ServiceProvider ?? new ServiceProvider(preInitializedItem));
		}

		/// <summary>
		/// Static, so it holds the last item passed to PreInitializeWidget and is shared by every
		/// instance.
		/// </summary>
		static ApplicationItem preInitializedItem;

		/// <summary>
		/// Called for the item before its controller is made.
		/// </summary>
		static void PreInitializeWidget(ApplicationItem item)
		{
			preInitializedItem = item;
		}
		
		void CreateWebview()
		{			
			webView = new UIWebView(Frame);
			getView().AddSubview(webView);
			webView.LoadRequest(initialRequest);
		}

        protected override async void ViewDidStart()
	    {
			base.ViewDidStart();
			
			if (ServiceProvider != null && this.ServiceProvider.RequestToken != null)
			{
				var request = new NSMutableUrlRequest(new NSUrl(this.ServiceProvider.RequestTokenUrl));
				Signer signer = new HmacSigner (this.ServiceProvider.ConsumerKey.Token.Trim(), this.ServiceProvider.ConsumerSecret.Token.Trim());
				// Awaits the request-token call before the web view is created.
				var requestTokenResult = await new OAuthController().SubmitOAuthRequest(request, this.ServiceProvider.RequestToken, signer);
				
				var callbackUrl = Uri.EscapeUriString("exampleapp://dispatch/requestToken");
				// The token comes from the request-token response's oauth_token entry and is
				// appended with the escaped callback as query parameters.
				initialRequest = NSUrlRequest.FromUrl(new NSUrl(this.ServiceProvider.AuthUrl + "?oauth_token=" + requestTokenResult.Results["oauth_token"] + "&oauth_callback=" + callbackUrl));
			    CreateWebview();
			
				WireWebviewEvents();
			}
  		}
		
		void WireWebviewEvents()
		{
			webView.LoadFinished += HandleLoadFinished;
			webView.LoadError += HandleLoadError;
			webView.LoadStarted += HandleLoadStarted;
		}
		
		void UnwireWebviewEvents()
		{
			webView.LoadFinished -= HandleLoadFinished;
			webView.LoadError -= HandleLoadError;
			webView.LoadStarted -= HandleLoadStarted;
		}

		void HandleLoadFinished (object sender, EventArgs e)
		{
			if (busyView != null){
				busyView.Dispose();
				busyView = null;
			}
		}

		/// <summary>
		/// An error while a busy view shows only removes that view. Without one, each of the first
		/// two errors adds a fresh busy view: retryCount goes from 0 to 1 to 2, and a third error
		/// does nothing.
		/// </summary>
		void HandleLoadError (object sender, UIWebErrorArgs e)
		{
			if (busyView != null)
			{
				busyView.Dispose();
				busyView = null;
			}
			else if (retryCount < 2)
			{
				retryCount += 1;
				HandleLoadStarted(null, null);
			}
		}

		void HandleLoadStarted (object sender, EventArgs e)
		{
			busyView = new DWBusyView();
			webView.AddSubview(busyView);
		}

		internal override void CleanUp ()
		{
			if (webView != null)
				UnwireWebviewEvents();
		}
		
	    public override void ApplyTheme()
		{
			var pageTheme = this.Theme;
			
			//the potential image name that we want to look for
			if (pageTheme != null)
			{
				var btns = new Valvonix.CommonTools();
				var ws = new string[0];
				if (pageTheme.Properties.ContainsKey("Buttons")){
					var btnstring = ((string)pageTheme.Properties["Buttons"]);
					var tempws = btnstring.Split(',');
					// The Buttons value must split on commas into exactly two parts; otherwise the
					// standard return button is applied.
					if (tempws.Length == 2)
					{
						ws = tempws;
					}
				}
								
				if(ws.Length == 2)
				{
					NavigationItem.RightBarButtonItem = getView().UIButtonAsBarButton(ws, btns, (s, e) => {
						
						// The tap hands the request token, under oauth_token, to
						// HandleResultAction and then returns to the parent.
						var dictionary = new Dictionary<string, string>();
						dictionary["oauth_token"] = ServiceProvider.RequestToken;
						HandleResultAction(dictionary);
						DisplayParent = true;
					});
				}else	
				{
					ApplyThemeButtonReturn();
				}
			}
	    }
				
		protected Action<Dictionary<string, string>> HandleResultAction
        {
            get; 
        }
		
		internal override ServiceProvider ServiceProvider
		{
			get;
		}
		
		internal string ProviderName 
		{
			get;
		}
    }
}
