namespace Pelvedor
{
	/// <summary>
	/// The menus screens load (LoadMenuItems).
	/// </summary>
	internal static class MenusController
	{
		/// <summary>
		/// The menu of a details screen of fixed content.
		/// </summary>
		internal const Menus StaticDetailMenus = Menus.StaticDetails;
	}
}
