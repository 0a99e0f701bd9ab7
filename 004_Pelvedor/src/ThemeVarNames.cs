namespace Pelvedor
{
	/// <summary>
	/// The names of the theme's configuration values.
	/// </summary>
	static class ThemeVarNames
	{
		internal const string BottomToolbarFabEnabled = "BottomToolbarFabEnabled";
		internal const string BottomToolbarEnabled = "BottomToolbarEnabled";
		internal const string ThemeType = "ThemeType";
	}
}
