/*
 * Registers as a WebKit URL scheme handler and exports the start and stop selectors that WebKit
 * calls for each custom-scheme request. A static table maps the .jpg and .html extensions to their
 * MIME types.
 */
using System.Collections.Generic;
using Foundation;
using WebKit;
using System.Runtime.CompilerServices;

namespace Pelvedor
{
	internal class LocalAssetHandler : NSObject, IWKUrlSchemeHandler
	{
		static readonly Dictionary<string, string> mimetypes = new Dictionary<string, string> {
			{ ".jpg", "image/jpeg" },
			{ ".html", "text/html" }
		};

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Export("webView:startURLSchemeTask:")]
		public void StartUrlSchemeTask(WKWebView webView, IWKUrlSchemeTask urlSchemeTask)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Export("webView:stopURLSchemeTask:")]
		public void StopUrlSchemeTask(WKWebView webView, IWKUrlSchemeTask urlSchemeTask)
		{
		}
	}
}
