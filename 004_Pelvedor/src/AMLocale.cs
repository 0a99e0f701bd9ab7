namespace Pelvedor
{
	/// <summary>
	/// Texts of the app's own screens.
	/// </summary>
	internal static class AMLocale
	{
		/// <summary>
		/// The title of the menu row that opens the language choice.
		/// </summary>
		internal const string Custom_Menu = "Taal";
	}
}
