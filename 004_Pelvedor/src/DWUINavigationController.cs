using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The app's navigation controller for screens shown over others (e.g. a profile from the attendees' tabs).
	/// </summary>
	internal class DWUINavigationController : UINavigationController
	{
		/// <summary>
		/// Whether an item chosen in it is handed on to the screens below.
		/// </summary>
		internal bool ItemSelectedBubblesUp { get; set; }

		/// <summary>
		/// Shows the navigation bar only when there is a screen to go back to or the top screen has a title.
		/// </summary>
		internal void CalculateVisibility()
		{
			var top = TopViewController;
			NavigationBarHidden = ViewControllers.Length < 2 && (top == null || string.IsNullOrEmpty(top.Title));
		}
	}
}
