namespace Pelvedor
{
	/// <summary>
	/// Where a bar stands on its screen.
	/// </summary>
	enum VerticalAlignmentTypes
	{
		Top,
		Center,
		Bottom
	}
}
