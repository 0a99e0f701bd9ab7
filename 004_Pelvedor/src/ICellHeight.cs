namespace Pelvedor
{
	/// <summary>
	/// A table cell laid out by its own layout template, whose padding sets the cell's spacing
	/// (see VideoTableViewCell).
	/// </summary>
	interface ICellHeight
	{
		LayoutTemplate Template { get; }
	}
}
