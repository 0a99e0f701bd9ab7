namespace Pelvedor
{
	/// <summary>
	/// A view that takes a style of the theme.
	/// </summary>
	internal interface IStyleable
	{
		void SetStyle (Style style);
	}
}
