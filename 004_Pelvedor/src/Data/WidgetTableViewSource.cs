using System;
using System.Collections.Generic;

using Foundation;
using UIKit;

namespace Pelvedor.Data
{
	/// <summary>
	/// Table source of a widget's own list: one section, a row per item, cells of type TCell drawn
	/// by the widget's DrawCell, and row heights from HeightForRowInPath when set. A tapped row goes
	/// to OnSelect.
	/// </summary>
	internal class WidgetTableViewSource<TCell, T> : TableViewSource<T> where TCell : UITableViewCell
	{
		/// <summary>
		/// Height of the row at the path; without it the table's RowHeight is used.
		/// </summary>
		public Func<NSIndexPath, nfloat> HeightForRowInPath { get; set; }

		public WidgetTableViewSource (UITableView tableView, IList<T> items, DrawCellDelegate drawCell) : base (items, drawCell)
		{
			_tableView = tableView;
			_reusableCellIdentifier = typeof(TCell).Name;
		}

		public override nint NumberOfSections (UITableView tableView)
		{
			return 1;
		}

		public override nint RowsInSection (UITableView tableview, nint section)
		{
			return _list == null ? 0 : _list.Count;
		}

		public override UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath)
		{
			var cell = tableView.DequeueReusableCell (_reusableCellIdentifier) as TCell;
			if (cell == null)
				cell = (TCell)Activator.CreateInstance (typeof(TCell), UITableViewCellStyle.Subtitle, new NSString (_reusableCellIdentifier));

			DoDrawCell (cell, indexPath);
			return cell;
		}

		public override nfloat GetHeightForRow (UITableView tableView, NSIndexPath indexPath)
		{
			return HeightForRowInPath != null ? HeightForRowInPath (indexPath) : tableView.RowHeight;
		}
	}
}
