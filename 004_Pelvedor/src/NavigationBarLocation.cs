namespace Pelvedor
{
	/// <summary>
	/// The side of the navigation bar a button stands on.
	/// </summary>
	internal enum NavigationBarLocation
	{
		Left,
		Right,
	}
}
