namespace Pelvedor
{
	/// <summary>
	/// The corner of a view another view is anchored to.
	/// </summary>
	internal enum DWAnchor
	{
		BottomLeft,
		MiddleCenter,
		TopLeft
	}
}
