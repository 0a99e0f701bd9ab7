using System;
using UIKit;
using Foundation;

namespace Pelvedor
{
	/// <summary>
	/// A system view for Shake that defines no behaviour of its own; the Shake widget name is
	/// ShakeRequestsViewController's.
	/// </summary>
	[PelvedorIDAttribute("DCB1E29E-A068-4F67-B152-8F9C126451F1", "Shake")]
	[Preserve(AllMembers = true)]
	class ShakeViewController : WidgetBase 
	{
		public ShakeViewController() : base() 
		{
		}
		
		public ShakeViewController (IntPtr handle) : base (handle)
		{
		}
	}
}
