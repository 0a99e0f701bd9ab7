/*
 * Colors every cell subview tagged 3 when the cell is drawn. isSelected is always true, so the
 * branch always picks RGB 64, 83, 103.
 */
using System;
using Foundation;
using UIKit;

namespace Pelvedor
{
	internal class TableViewSourceWithHeaderView<T,TCell> : TableViewSource<T,TCell> where TCell:UITableViewCell
	{
		private UIView containerView;

		public override void DoDrawCell(UITableViewCell cell, NSIndexPath indexPath)
		{
			var isSelected = true;

			foreach(var v in cell.Subviews)
				if(v.Tag == 3)
				if (isSelected || cell.Highlighted)
						v.BackgroundColor = UIColor.FromRGB(64,83,103);
					else
						v.BackgroundColor = UIColor.FromRGB(86, 117, 147);
		}
	}
}
