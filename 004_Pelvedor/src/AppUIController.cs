using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The app's root screen on a tablet: its split view (master and detail side by side).
	/// </summary>
	internal class AppUIController : UIViewController
	{
		internal UIViewController SplitViewController { get; set; }
	}
}
