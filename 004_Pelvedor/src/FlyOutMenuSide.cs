namespace Pelvedor
{
	/// <summary>
	/// The side of the screen a full-width menu background covers.
	/// </summary>
	internal enum FlyOutMenuSide
	{
		Left,
		Right
	}
}
