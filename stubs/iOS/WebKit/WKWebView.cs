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
	}

	public class WKWebView : UIView
	{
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

		public virtual WKNavigation LoadHtmlString (string htmlString, NSUrl baseUrl)
		{
			Url = baseUrl;
			return new WKNavigation ();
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
}
