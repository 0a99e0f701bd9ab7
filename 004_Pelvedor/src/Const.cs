namespace Pelvedor
{
	/// <summary>
	/// Fixed names the menus look for.
	/// </summary>
	internal static class Const
	{
		/// <summary>
		/// The title of the node that holds the navigation itself; it is not shown as a row.
		/// </summary>
		internal const string navigationMenuTitle = "Navigation";
	}
}
