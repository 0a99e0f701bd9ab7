namespace Pelvedor
{
	/// <summary>
	/// The colours of the app's theme.
	/// </summary>
	internal static class ThemeStore
	{
		internal static readonly ColorSchemeProvider ColorSchemeProvider = new ColorSchemeProvider();
	}
}
