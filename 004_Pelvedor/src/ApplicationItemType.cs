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
	}
}
