namespace Pelvedor
{
	/// <summary>
	/// The item types an app definition names (ApplicationItem.Type).
	/// </summary>
	internal static class ApplicationItemType
	{
		/// <summary>
		/// The detail page of a menu item of a data list.
		/// </summary>
		internal const string DLMenuItemDetail = "DLMenuItemDetail";

		/// <summary>
		/// An item that opens the screen of its widget.
		/// </summary>
		internal const string WidgetType = "WidgetType";

		/// <summary>
		/// An item that opens a URL instead of a screen (URLSchemeWidget).
		/// </summary>
		internal const string URLScheme = "URLScheme";
	}
}
