using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Holds the navigation bar and tab bar built with the current look, so a change of theme can
	/// drop them and have them built again.
	/// </summary>
	class Utils
	{
		static readonly Utils instance = new Utils ();

		internal static Utils Instance { get { return instance; } }

		internal UIView NavigationBar { get; set; }

		internal UIView TabBar { get; set; }

		internal void DisposeNavigation ()
		{
			if (NavigationBar != null)
				NavigationBar.RemoveFromSuperview ();
			NavigationBar = null;
		}

		internal void DisposeTabBar ()
		{
			if (TabBar != null)
				TabBar.RemoveFromSuperview ();
			TabBar = null;
		}
	}
}
