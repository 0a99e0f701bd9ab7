namespace Pelvedor
{
	/// <summary>
	/// Finds a colour scheme of the theme by name.
	/// </summary>
	internal class ColorSchemeProvider
	{
		internal ColorScheme GetColorScheme(string name)
		{
			return new ColorScheme(name);
		}
	}
}
