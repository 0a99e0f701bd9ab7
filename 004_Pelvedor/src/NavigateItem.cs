namespace Pelvedor
{
	/// <summary>
	/// A menu item that pushes its page onto the menu's navigation instead of replacing the content.
	/// </summary>
	internal class NavigateItem : ApplicationItem
	{
	}
}
