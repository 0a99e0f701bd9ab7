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
			label.TextColor = Theme.IsLoaded ? Theme.TitleColor : UIColor.Black;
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
			label.TextColor = Theme.IsLoaded ? Theme.SubTitleColor : UIColor.Black;
			label.Lines = 0;
			return label;
		}

		/// <summary>
		/// A description label showing the text, at the description size of the app's widgets.
		/// </summary>
		internal static UILabel CreateWidgetDescriptionLabel(string text)
		{
			var label = CreateWidgetDescriptionLabel(14);
			label.Text = text;
			return label;
		}

		/// <summary>
		/// Runs the item's callback: the Click event of the item in the script of the page shown.
		/// </summary>
		internal static void HandleCallback(ApplicationItem item)
		{
			var page = WidgetBase.CurrentPage;
			if (page != null && item != null)
				page.FireScriptEvent(item.Name, "Click");
		}

		/// <summary>
		/// Opens the item's widget in the navigation with the parameters given: the widget reads
		/// them from its item (GetParameters).
		/// </summary>
		internal static void PushWidgetController(UINavigationController navigationController, ApplicationItem item, System.Collections.Generic.Dictionary<string, string> parameters)
		{
			if (item == null)
				return;
			item.OpenParameters = parameters;
			var controller = item.LoadViewController(navigationController);
			if (controller == null)
				return;
			UIManager.PushViewControllerDW(navigationController != null ? navigationController.TopViewController : null, controller, true, null, item);
		}
	}
}
