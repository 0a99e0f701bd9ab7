using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The menu that holds a screen: it opens another screen in the menu's navigation.
	/// </summary>
	internal class MainMenuController
	{
		readonly UINavigationController navigation;

		MainMenuController (UINavigationController navigation)
		{
			this.navigation = navigation;
		}

		/// <summary>
		/// The menu of the screen's parent: the navigation it is, or the one it is in.
		/// </summary>
		public static explicit operator MainMenuController (UIViewController parent)
		{
			return new MainMenuController (parent as UINavigationController ?? parent.NavigationController);
		}

		internal void NavigateTo (UIViewController controller)
		{
			navigation.PushViewController (controller, true);
		}
	}
}
