using System.Text.RegularExpressions;

namespace Pelvedor
{
	/// <summary>
	/// Prepares HTML for a web view that runs its scripts.
	/// </summary>
	internal class WebViewWithJavascriptProvider
	{
		static readonly Regex Size = new Regex("\\s(width|height)\\s*=\\s*[\"']?[0-9]+(px)?[\"']?", RegexOptions.IgnoreCase);
		static readonly Regex IFrame = new Regex("<iframe\\b[^>]*>", RegexOptions.IgnoreCase);

		/// <summary>
		/// The HTML with each iframe (embedded media) sized to the width of the page.
		/// </summary>
		internal string ParseHtmlWithIFrameMedia(string html)
		{
			return IFrame.Replace(html, m => Size.Replace(m.Value, string.Empty).Insert(7, " style=\"width:100%\""));
		}
	}
}
