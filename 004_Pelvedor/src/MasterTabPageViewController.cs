using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The master page of a tab on the iPad: what is shared from it shows in its popover.
	/// </summary>
	internal class MasterTabPageViewController : UIViewController
	{
		internal UIPopoverController PopoverController { get; set; }
	}
}
