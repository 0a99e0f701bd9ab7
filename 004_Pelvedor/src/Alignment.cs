namespace Pelvedor
{
	/// <summary>
	/// Where a layout puts its content within itself.
	/// </summary>
	enum Alignment
	{
		AlignLeft = 0,
		AlignRight = 1,
	}
}
