using System;

using Foundation;
using UIKit;

namespace Pelvedor.New
{
	/// <summary>
	/// List cell whose own views are laid out by the subclass in BaseView (see VideoPlayListCell).
	/// </summary>
	class DWDoubleListItem : UITableViewCell
	{
		public DWDoubleListItem ()
		{
		}

		public DWDoubleListItem (UITableViewCellStyle style, string reuseIdentifier) : base (style, reuseIdentifier)
		{
		}

		/// <summary>
		/// The view the cell's subviews go into: the content view.
		/// </summary>
		internal UIView BaseView {
			get { return ContentView; }
		}
	}
}
