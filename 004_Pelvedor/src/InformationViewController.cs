using System;
using Foundation;
using WebKit;
using ObjCRuntime;
using UIKit;
using Pelvedor.Controls;
using Pelvedor.API;
using Pelvedor.Models;
using CoreGraphics;

namespace Pelvedor
{
	[Widget ("Informatie")]
	[Widget ("Html")]
	[PelvedorID("59de3ec5-8570-4c59-8d44-16f40b4f015e", "InformatieWidget")]
	class InformationViewController : WidgetBase, ISupportsLiveUpdate
	{

		internal const int IMAGE_HEIGHT = 110;
		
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
				if (changes.Contains(key))
				{
					reset = true;
					break;
				}
			}
			UpdateData(reset);
		}
		
		private void Setup()
		{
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
	}
}
