using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A navigation item that stands for one bar button of a screen: the button, its title's key and the screen.
	/// </summary>
	internal class DWUINavigationItem : UINavigationItem
	{
		public DWUINavigationItem(UIBarButtonItem button, string titleKey, UIViewController controller)
		{
			Button = button;
			Title = AMBase.Localize(titleKey);
			Controller = controller;
		}

		internal UIBarButtonItem Button { get; }

		internal UIViewController Controller { get; }
	}
}
