using System;
using System.Text.RegularExpressions;
using UIKit;

namespace Pelvedor.New
{
	/// <summary>
	/// Helpers of the New widgets: images of the app, text and the screens they open.
	/// </summary>
	static class U
	{
		/// <summary>
		/// The app's image of that name (a file beside the program), or null when there is none.
		/// </summary>
		internal static UIImage GetImage(string name)
		{
			return string.IsNullOrEmpty(name) ? null : UIImage.FromBundle(name);
		}

		/// <summary>
		/// The text without its HTML tags, e.g. "&lt;b&gt;Sea&lt;/b&gt; view" gives "Sea view".
		/// </summary>
		internal static string StripHTMLTags(string html)
		{
			return html == null ? null : Regex.Replace(html, "<[^>]*>", string.Empty);
		}
	}
}
