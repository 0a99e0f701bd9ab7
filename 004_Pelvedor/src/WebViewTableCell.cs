/*
 * A table cell that hosts a UIWebView with the given HTML. When loading finishes, it reads the
 * body's offsetHeight through JavaScript and sizes both the web view and the cell to it. It then
 * stores that height and calls the callback, so the table can update the row.
 */
using System;
using CoreGraphics;
using Foundation;
using UIKit;

namespace Pelvedor
{
	internal class WebViewTableCell : UITableViewCell, ITableCellsource
	{
		nfloat cellHeight;

		public WebViewTableCell(string html, Action<UITableViewCell> onLoadedWebView)
		{
			UIWebView webView = new UIWebView(Frame);
			webView.LoadFinished += delegate
			{
				CGRect frame = webView.Frame;
				// float.Parse throws if the script result is not a number.
				frame.Height = float.Parse(webView.EvaluateJavascript("document.getElementsByTagName('body')[0].offsetHeight;"));
				webView.Frame = frame;
				CGRect frame2 = Frame;
				frame2.Height = cellHeight = frame.Height;
				Frame = frame2;
				onLoadedWebView(this);
			};
			webView.LoadHtmlString(html, null);
			ContentView.AddSubview(webView);
		}

		/// <summary>
		/// Until the page has loaded, cellHeight is 0.
		/// </summary>
		public override void LayoutSubviews()
		{
			Frame = new CGRect(Frame.Left, Frame.Top, ContentView.Frame.Width, cellHeight);
			// The first content subview is the web view, the only one added.
			ContentView.Subviews[0].Frame = new CGRect(0f, 0f, ContentView.Frame.Width, cellHeight);
		}

		public Action OnClick
		{
			get;
		}
	}
}
