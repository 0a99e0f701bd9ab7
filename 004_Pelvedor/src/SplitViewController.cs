using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A split view: the master screen beside the detail screen, when split.
	/// </summary>
	internal class SplitViewController : UIViewController
	{
		internal bool IsSplit { get; set; }

		internal UIViewController MasterController { get; set; }

		internal UIViewController DetailController { get; set; }
	}
}
