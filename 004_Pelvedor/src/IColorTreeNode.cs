using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A tree node whose row takes a text colour from the menu.
	/// </summary>
	internal interface IColorTreeNode
	{
		UIColor Color { set; }
	}
}
