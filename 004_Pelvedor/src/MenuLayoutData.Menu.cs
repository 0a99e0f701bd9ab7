using System;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The side menu's part of the layout: icon place and size, highlight colours and the top
	/// image, read from the menu item's properties.
	/// </summary>
	internal partial class MenuLayoutData
	{
		internal const string ICONPOS_LEFT = "left";
		internal const string ICONPOS_RIGHT = "right";
		internal const string ICONPOS_TOP = "top";

		/// <summary>
		/// Where the row icons go: ICONPOS_LEFT (the default), ICONPOS_RIGHT or ICONPOS_TOP.
		/// </summary>
		internal string PositionIcon { get; set; } = ICONPOS_LEFT;

		internal nfloat IconWidth { get; set; } = 44;

		internal nfloat MenuIconPadding { get; set; } = 10;

		internal UIColor HighlightColor { get; set; } = UIColor.Clear;

		internal UIColor HighlightIconColor { get; set; } = UIColor.Clear;

		internal UIColor StaticHighlightColor { get; set; } = UIColor.Clear;

		/// <summary>
		/// Whether the menu's bar shows while the menu is closed.
		/// </summary>
		internal bool ShowMenuOnLoad { get; set; }

		internal string BackgroundImageId { get; set; }

		/// <summary>
		/// Whether the bar shows the title of the chosen item.
		/// </summary>
		internal bool VisibleMenuSelectionIndication { get; set; } = true;

		/// <summary>
		/// The layout of the menu the widget shows, from its item's properties (MenuIconPosition,
		/// MenuIconWidth, MenuIconPadding, ShowMenuOnLoad, MenuBackgroundImage,
		/// VisibleMenuSelectionIndication); unset properties keep the defaults.
		/// </summary>
		internal MenuLayoutData(WidgetBase widget) : this()
		{
			model = widget == null ? null : widget.ApplicationItem;
			if (model == null)
				return;
			PositionIcon = model["MenuIconPosition"] ?? PositionIcon;
			IconWidth = ReadNumber("MenuIconWidth", IconWidth);
			MenuIconPadding = ReadNumber("MenuIconPadding", MenuIconPadding);
			ShowMenuOnLoad = ReadFlag("ShowMenuOnLoad", ShowMenuOnLoad);
			BackgroundImageId = model["MenuBackgroundImage"];
			VisibleMenuSelectionIndication = ReadFlag("VisibleMenuSelectionIndication", VisibleMenuSelectionIndication);
		}

		nfloat ReadNumber(string key, nfloat fallback)
		{
			float value;
			return float.TryParse(model[key], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : fallback;
		}

		bool ReadFlag(string key, bool fallback)
		{
			bool value;
			return bool.TryParse(model[key], out value) ? value : fallback;
		}
	}
}
