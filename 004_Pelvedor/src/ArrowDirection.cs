namespace Pelvedor
{
	/// <summary>
	/// The side of its anchor a popover points to.
	/// </summary>
	internal enum ArrowDirection
	{
		Up,
		Down,
		Left,
		Right
	}
}
