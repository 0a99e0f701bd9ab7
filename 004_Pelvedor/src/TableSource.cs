using System;
using System.Collections.Generic;
using Foundation;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Table source of the items in cells of type TCell (made with the cell style and the reuse
	/// identifier), each cell drawn by the owning list.
	/// </summary>
	internal class TableSource<T, TCell> : TableViewSource<T> where TCell : UITableViewCell
	{
		public TableSource(IList<T> items, UITableView tableView, BaseList<T, Pelvedor.New.DWDoubleListItem> owner) : base(items)
		{
			_tableView = tableView;
			_reusableCellIdentifier = typeof(TCell).Name;
			if (owner != null)
				_drawCell = owner.DrawCell;
		}

		public override nint RowsInSection(UITableView tableview, nint section)
		{
			return _list == null ? 0 : _list.Count;
		}

		public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
		{
			var cell = tableView.DequeueReusableCell(_reusableCellIdentifier)
				?? (UITableViewCell)Activator.CreateInstance(typeof(TCell), UITableViewCellStyle.Default, _reusableCellIdentifier);
			if (_drawCell != null)
				_drawCell(_list[(int)indexPath.Row], cell, indexPath);
			return cell;
		}
	}
}
