using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The navigation of a page's tab.
	/// </summary>
	internal class AMNavigationController : UINavigationController
	{
		public AMNavigationController()
		{
		}

		public AMNavigationController(UIViewController root) : base(root)
		{
		}
	}
}
