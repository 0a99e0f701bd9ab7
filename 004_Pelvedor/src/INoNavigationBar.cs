using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A screen that draws its own bar and shows its pages in a navigation controller of its own.
	/// </summary>
	internal interface INoNavigationBar
	{
		UINavigationController NavigationController { get; }
	}
}
