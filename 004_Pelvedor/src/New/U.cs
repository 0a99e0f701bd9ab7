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

		/// <summary>
		/// A title label of the widget's theme: the title colour, the font size and weight given,
		/// on one line unless multiline.
		/// </summary>
		internal static UILabel CreateWidgetTitleLabel(float fontSize, FontWeight weight, bool multiline)
		{
			var label = new UILabel();
			label.Font = weight == FontWeight.BOLD ? UIFont.BoldSystemFontOfSize(fontSize) : UIFont.SystemFontOfSize(fontSize);
			label.TextColor = Theme.TitleColor;
			label.Lines = multiline ? 0 : 1;
			return label;
		}

		/// <summary>
		/// A description label of the widget's theme at the font size given.
		/// </summary>
		internal static UILabel CreateWidgetDescriptionLabel(float fontSize)
		{
			var label = new UILabel();
			label.Font = UIFont.SystemFontOfSize(fontSize);
			label.TextColor = Theme.SubTitleColor;
			label.Lines = 0;
			return label;
		}
	}
}
