namespace Pelvedor
{
	/// <summary>
	/// What the widgets read of the app that hosts them.
	/// </summary>
	internal static class WidgetHost
	{
		/// <summary>
		/// The app setting of the key for the user's language (KEY_nl), else the setting itself,
		/// else empty; escaped, it can go into an address's query.
		/// </summary>
		internal static string ReturnValueForLanguageKey (string key, bool escape = false)
		{
			var language = System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
			var value = ConfigManager.GetValueForKey (key + "_" + language) ?? ConfigManager.GetValueForKey (key) ?? "";
			return escape ? System.Uri.EscapeUriString (value) : value;
		}
	}
}
