namespace Pelvedor
{
	/// <summary>
	/// The side of a master-detail screen a page goes to.
	/// </summary>
	internal enum Side
	{
		Master,
		Detail
	}
}
