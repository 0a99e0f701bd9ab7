namespace Pelvedor
{
	/// <summary>
	/// The icon shown for an action button.
	/// </summary>
	internal enum ActionIcon
	{
		None,
		Favorize,
		Reload,
		Cancel,
		ContentMenu,
		MetaMenu
	}
}
