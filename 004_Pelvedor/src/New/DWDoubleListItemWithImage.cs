using System;

using Foundation;
using UIKit;

namespace Pelvedor.New
{
	/// <summary>
	/// Menu and list cell: a title, a second line and an optional icon, with a disclosure mark for
	/// items that open a page of their own.
	/// </summary>
	class DWDoubleListItemWithImage : UITableViewCell
	{
		public DWDoubleListItemWithImage (UITableViewCellStyle style, NSString reuseIdentifier) : base (style, reuseIdentifier)
		{
		}

		public DWDoubleListItemWithImage (UITableViewCellStyle style, string reuseIdentifier) : base (style, reuseIdentifier)
		{
		}

		/// <summary>
		/// Shows the item: its caption, its short description and, unless hideIcon, the image it
		/// names (hasIcon tells whether one was found). The layout's font is used when given.
		/// </summary>
		internal void Update (ApplicationItem item, out bool hasIcon, bool hideIcon, MenuLayoutData layout)
		{
			TextLabel.Text = item.Caption;
			if (layout != null) {
				TextLabel.Font = layout.Font;
				if (layout.MaxLinesTitle > 0)
					TextLabel.Lines = layout.MaxLinesTitle;
			}
			DetailTextLabel.Text = item.DescriptionShort ?? string.Empty;

			var icon = hideIcon || string.IsNullOrEmpty (item.Image) ? null : UIImage.FromBundle (item.Image);
			ImageView.Image = icon;
			hasIcon = icon != null;

			// Only an item with a widget opens a page; the others are plain rows.
			Accessory = string.IsNullOrEmpty (item.Widget) ? UITableViewCellAccessory.None : UITableViewCellAccessory.DisclosureIndicator;
		}
	}
}
