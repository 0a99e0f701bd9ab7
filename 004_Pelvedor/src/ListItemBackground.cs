using System.Collections.Generic;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The background of a list row: the row's Background colour (hex), for the row's parts and item.
	/// </summary>
	internal class ListItemBackground
	{
		internal ListItemBackground (string background, List<CMSListContentItem> items, ApplicationItem item)
		{
			Items = items;
			Item = item;
			if (!string.IsNullOrEmpty (background))
				Color = ColorUtility.ColorFromHex (background);
		}

		internal UIColor Color { get; private set; }

		internal List<CMSListContentItem> Items { get; private set; }

		internal ApplicationItem Item { get; private set; }
	}
}
