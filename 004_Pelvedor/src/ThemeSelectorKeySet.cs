namespace Pelvedor
{
	/// <summary>
	/// The names of the theme's sets the cells are styled by.
	/// </summary>
	static class ThemeSelectorKeySet
	{
		internal const string DescriptionCell = "DescriptionCell";
	}
}
