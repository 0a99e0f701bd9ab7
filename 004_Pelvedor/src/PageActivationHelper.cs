using System.Collections.Generic;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Opens the page a row of a list stands for.
	/// </summary>
	internal static class PageActivationHelper
	{
		/// <summary>
		/// The screen of the page's item, opened with the channel; null when the row belongs to
		/// no item of the app.
		/// </summary>
		internal static UIViewController GetPageViewController(Widgets.Page page, string channel)
		{
			var item = page.ParentCMSItem;
			if (item == null)
				return null;
			item.OpenParameters = new Dictionary<string, string> { { "channel", channel } };
			return item.LoadViewController();
		}
	}
}
