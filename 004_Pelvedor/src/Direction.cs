namespace Pelvedor
{
	/// <summary>
	/// The way a view is moved.
	/// </summary>
	internal enum Direction
	{
		Horizontal,
		Vertical
	}
}
