using System;
using UIKit;

namespace Pelvedor.Widgets.Attendees
{
	/// <summary>
	/// A row of the attendees' list.
	/// </summary>
	[Foundation.Preserve(AllMembers = true)]
	class ATTableCell : UITableViewCell
	{
		public ATTableCell(IntPtr handle) : base(handle)
		{
		}
	}
}
