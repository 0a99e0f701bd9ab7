namespace Pelvedor
{
	/// <summary>
	/// The kind of side menu: a flat list or a tree with expandable children.
	/// </summary>
	internal enum TreeMenuType
	{
		HamburgerMenu,
		HamburgerTreeMenu
	}
}
