using System.Collections.Generic;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The app's root: the trail of screens opened from it, and the way back to its start.
	/// </summary>
	internal class RootNavigation
	{
		internal List<Crumb> Crumbs { get; } = new List<Crumb>();

		/// <summary>
		/// Shows the start screen of the application again.
		/// </summary>
		internal void PresentApplication(ApplicationInfo application)
		{
			var window = UIApplication.SharedApplication == null ? null : UIApplication.SharedApplication.KeyWindow;
			var navigation = window == null ? null : window.RootViewController as UINavigationController;
			if (navigation != null)
				navigation.PopToRootViewController(false);
		}
	}
}
