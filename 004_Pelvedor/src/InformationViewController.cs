using System;
using Foundation;
using WebKit;
using ObjCRuntime;
using UIKit;
using Pelvedor.Controls;
using CoreGraphics;

namespace Pelvedor
{
	[Widget ("Informatie")]
	[Widget ("Html")]
	[PelvedorID("59de3ec5-8570-4c59-8d44-16f40b4f015e", "InformatieWidget")]
	class InformationViewController : WidgetBase, ISupportsLiveUpdate
	{

		internal const int IMAGE_HEIGHT = 110;

		/// <summary>
		/// The item's custom properties that make up the page's content.
		/// </summary>
		static readonly string[] contentKeys = { "Html", "Text", "Image" };

		WKWebView webview;

		Style theme;
		
		public InformationViewController ()
		{
			Initialize();
		}
		
		public InformationViewController (IntPtr ptr)
			:base(ptr)
		{
			Initialize();
		}
		
		public override void ViewDidLoad ()
		{
			IgnorePager = true;
			Setup();
			UpdateData(false);
		}
		
		
		public void PerformUpdate(ApplicationItem target, PropertyBag changes)
		{
			bool reset = false;
			// Only a change to one of the content keys forces a full reset; other changes update
			// the page in place.
			foreach (string key in contentKeys) 
			{
				if (changes.ContainsKey(key))
				{
					reset = true;
					break;
				}
			}
			UpdateData(reset);
		}
		
		private void Setup()
		{
			theme = ApplicationItem != null ? ApplicationItem.Style : null;
			webview = new WKWebView(View.Bounds, new WKWebViewConfiguration());
			webview.AutoresizingMask = UIViewAutoresizing.FlexibleDimensions;
			// A link in the page is the app's to open, as any link of a widget.
			webview.NavigationDelegate = new MyNavigationDelegate { CanOpenUrlAction = url => true, OpenUrlAction = ShowLink };
			View.AddSubview(webview);
			ApplyTheme();
		}

		/// <summary>
		/// Loads the item's content into the web view: its Html, else its Text, else its
		/// description, with its Image above it. With reset the page is built again.
		/// </summary>
		private void UpdateData(bool reset)
		{
			if (webview == null || ApplicationItem == null)
				return;
			if (reset)
				webview.StopLoading();
			var item = ApplicationItem;
			var body = item["Html"] ?? System.Net.WebUtility.HtmlEncode(item["Text"] ?? item.Description ?? string.Empty);
			var image = item["Image"];
			var html = "<html><body>" + (string.IsNullOrEmpty(image) ? string.Empty : "<img src=\"" + System.Net.WebUtility.HtmlEncode(image) + "\" height=\"" + IMAGE_HEIGHT + "\"/>") + body + "</body></html>";
			webview.LoadHtmlString(html, null);
			ResizeWebview((float)View.Bounds.Height);
		}

		/// <summary>
		/// The web view lets the themed page background show through and keeps PADDING from the
		/// edges.
		/// </summary>
		void ApplyTheme(Style style, WKWebView view)
		{
			if (view == null)
				return;
			view.Opaque = false;
			view.BackgroundColor = UIColor.Clear;
			view.ScrollView.ContentInset = new UIEdgeInsets(PADDING, PADDING, PADDING, PADDING);
		}

		private void ResizeWebview(float height)
		{
			// Content is made 130 points taller than the page; a shorter webview is first grown to
			// the view height, then the method runs once more.
			if (height > webview.Bounds.Height) {
				webview.ScrollView.ContentSize = new CGSize(webview.Bounds.Width, height + 130);
			} else if(!Equals(webview.Bounds.Height, View.Bounds.Height)){
				var bounds = webview.Bounds;
				bounds.Height = (float)View.Bounds.Height;
				webview.Bounds = bounds;
				webview.ScrollView.ContentSize = new CGSize(webview.Bounds.Width, height + 130);
				ResizeWebview(height);
			}
			
			
		}
		
		internal override void CleanUp()
		{
			if (webview != null)
				webview.StopLoading();
			
			base.CleanUp();
			
			webview = null;
		}
		
		float PADDING = 12;
		public override void ApplyTheme ()
		{
			ApplyTheme (theme, webview);
		}

		/// <summary>
		/// The page of the given item.
		/// </summary>
		public InformationViewController (ApplicationItem item)
			: this()
		{
			BindApplicationItem(item, false);
		}
	}
}
