namespace Pelvedor.New
{
	/// <summary>
	/// The weight of a widget label's font.
	/// </summary>
	enum FontWeight
	{
		LIGHT,
		REGULAR,
		BOLD
	}
}
