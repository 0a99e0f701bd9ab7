namespace Pelvedor
{
	/// <summary>
	/// The theme's colour schemes, by name.
	/// </summary>
	class ThemeManager
	{
		internal static ThemeManager Instance { get; } = new ThemeManager();

		/// <summary>
		/// The scheme of the name in the current theme (its fallback when the theme has none).
		/// </summary>
		internal ColorScheme ColorSchemeForFallbackOrCurrent(string name)
		{
			return ThemeStore.ColorSchemeProvider.GetColorScheme(name);
		}
	}
}
