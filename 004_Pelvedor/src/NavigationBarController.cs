using System;
using System.Linq;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A screen with the navigation bar, in the navigation that holds the screens opened from it.
	/// </summary>
	internal class NavigationBarController : AMBaseController
	{
		public NavigationBarController()
		{
		}

		public NavigationBarController(IntPtr ptr) : base(ptr)
		{
		}

		/// <summary>
		/// The screen of the type in this screen's navigation (the one nearest the top); null when
		/// there is none.
		/// </summary>
		internal T FindSubController<T>() where T : UIViewController
		{
			var navigation = NavigationController;
			return navigation == null ? null : navigation.ViewControllers.OfType<T>().LastOrDefault();
		}
	}
}
