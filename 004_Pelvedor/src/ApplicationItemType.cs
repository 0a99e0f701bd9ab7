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

		/// <summary>
		/// The detail page of a CMS item; its content items pick the screen.
		/// </summary>
		internal const string CMSDetail = "CMSDetail";

		/// <summary>
		/// A CMS list.
		/// </summary>
		internal const string CMSList = "CMSList";

		/// <summary>
		/// An item that closes the screen presented over the page.
		/// </summary>
		internal const string DismissControllerAction = "DismissControllerAction";

		/// <summary>
		/// An item that opens its link.
		/// </summary>
		internal const string Link = "Link";

		/// <summary>
		/// A YouTube video.
		/// </summary>
		internal const string YouTube = "YouTube";

		/// <summary>
		/// A map.
		/// </summary>
		internal const string Map = "Map";

		/// <summary>
		/// A photo gallery of the CMS list the page shows.
		/// </summary>
		internal const string Photogallery = "Photogallery";

		/// <summary>
		/// A news info page.
		/// </summary>
		internal const string NewsInfo = "NewsInfo";

		/// <summary>
		/// An HTML page.
		/// </summary>
		internal const string Html = "Html";

		/// <summary>
		/// The user's profile screens (sign in or register).
		/// </summary>
		internal const string ProfileNavigation = "ProfileNavigation";
	}
}
