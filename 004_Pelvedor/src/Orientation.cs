namespace Pelvedor
{
	/// <summary>
	/// The direction a linear layout stacks its views in.
	/// </summary>
	internal enum Orientation
	{
		Vertical = 0,
		Horizontal = 1,
		vertical = Vertical,
		horizontal = Horizontal,
	}
}
