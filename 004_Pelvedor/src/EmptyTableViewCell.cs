/*
 * Table cell with no content of its own; both constructors only forward to UITableViewCell.
 */
using System;
using UIKit;
using CoreGraphics;

namespace Pelvedor
{
	class EmptyTableViewCell : UITableViewCell
	{		
		public EmptyTableViewCell (IntPtr ptr) : base (ptr)
		{
		}
		
		public EmptyTableViewCell (UITableViewCellStyle style, string id) : base (style, id)
		{
		}
	}
}
