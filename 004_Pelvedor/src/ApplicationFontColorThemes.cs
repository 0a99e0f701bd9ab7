namespace Pelvedor
{
	/// <summary>
	/// The font colors of the theme a themed control can take.
	/// </summary>
	internal enum ApplicationFontColorThemes
	{
		PRIMARY,
		SECONDARY
	}
}
