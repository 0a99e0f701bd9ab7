/*
 * Building blocks for settings-style tables. DWTableRowView turns a view and an action into a
 * SettingTableCell. That cell pads the view inside a frame layout and keeps the action.
 * CellsSection groups ready-made cells under a title. CellListTableViewSource serves those same
 * cell instances, recolours them, and runs a cell's OnClick when its row is selected.
 */
using System;
using CoreGraphics;
using Foundation;
using System.Collections.Generic;
using UIKit;
using ObjCRuntime;

namespace Pelvedor
{
	/// <summary>
	/// DWTableRowView contains any content to show in a UITableViewCell
	/// Every Controller which extends BaseTable creates DWTableRowView.
	/// </summary>
	class DWTableRowView
	{
		/// <summary>
		/// views to show
		/// </summary>
		public UIView view;

		/// <summary>
		/// action when user double selects the cell
		/// </summary>
		public Action onSelect;

		public UITableViewCell ToCell {
			get {
				// Builds a new cell on each read, with selection highlighting turned off.
				var cell = new SettingTableCell (view, onSelect);
				cell.SelectionStyle = UITableViewCellSelectionStyle.None;
				return cell;
			}
		}
	}

	class SettingTableCell : UITableViewCell, ITableCellsource, IDWLayoutHost
	{
		DWFrameLayout view;
		Action click;
		static float globalMargin;

		public SettingTableCell (UIView view, Action click)
		{
			// A text view gets a clear background and a negative content inset that pulls its text
			// toward the top-left. It also gets a fixed 8 in two places of its margin. Any other
			// view gets globalMargin on every side.
			var label = view as UITextView;
			if (label != null) {
				label.BackgroundColor = UIColor.Clear;
				label.ContentInset = new UIEdgeInsets (-8, -6, 0, 0);
				this.view = new DWFrameLayout { Layout = new DWLayoutParam { Margin = new DWPadding (8, globalMargin, 8, globalMargin) } };
			} else
				this.view = new DWFrameLayout { Layout = new DWLayoutParam { Margin = new DWPadding (globalMargin) } };
			this.view.AddSubview (view);
			
			this.click = click;
			this.AddSubviews (this.view);
		}

		public override void LayoutSubviews ()
		{
			// The layout frame is resized only after the cell has a real width. Until then it
			// keeps its old frame.
			if (Frame.Width > 0) {
				view.Frame = new CGRect (0, 0, Frame.Width, Frame.Height);
			}
			base.LayoutSubviews ();
		}

		public Action OnClick { get { return click; } set { click = value; } }

		public bool ForceMeasure { get { return false; } }

		public System.Drawing.AMSize MaxClientSize { get { return MaxSize; } }

		/// <summary>
		/// Layout may use the whole current bounds of the cell. MaxClientSize returns the same
		/// size.
		/// </summary>
		public System.Drawing.AMSize MaxSize { get { return new System.Drawing.AMSize (Bounds.Size); } }
	}

	class CellsSection
	{
		public string Title;
		public List<UITableViewCell> Cells;

		public CellsSection()
		{
		}

		public CellsSection(string header, params UITableViewCell[] cells)
		{
			Title = header;
			// Copies the given cells into a new list. Adding to that list later does not change
			// the caller's array.
			Cells = new List<UITableViewCell>(cells);
		}

		public string Header { get { return Title; } }

		public UITableViewCell this[int row] { get { return Cells[row]; } }
	}

	/// <summary>
	/// Hands out the same cell instance for an index path every time instead of dequeuing, so each
	/// cell object must belong to one row only.
	/// </summary>
	class CellListTableViewSource : UITableViewSource
	{
		List<CellsSection> data;
		UIColor color;

		#region Header
		public UIView Header;
		nfloat headerTitleHeight;

		Func<nint, string, UIView> getViewForHeader;
		internal Func<nint, string, UIView> GetViewForHeaderHandler { set { getViewForHeader = value; } }

		bool hasHeader { get { return Header != null; } }
		int headerOffset { get { return hasHeader ? 1 : 0; } }

		#endregion

		public CellListTableViewSource (List<CellsSection> data, UIColor color)
		{
			this.data = data;
			this.color = color;
		}

		public override nint NumberOfSections (UITableView tableView)
		{
			return data.Count;
		}

		public override nint RowsInSection (UITableView tableview, nint section)
		{
			return data [(int)section].Cells.Count;
		}

		public override string TitleForHeader (UITableView tableView, nint section)
		{
			return data [(int)section].Title;
		}

		public override UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath)
		{
			// When a colour is given, it overrides each cell's background every time the cell is
			// served.
			var cell = data [(int)indexPath.Section].Cells [(int)indexPath.Row];
			if (color != null)
				cell.BackgroundColor = color;
			return cell;
		}

		public override void RowSelected (UITableView tableView, NSIndexPath indexPath)
		{
			// A cell that is not an ITableCellsource, or has no action, does nothing when
			// selected.
			var delg = (data [(int)indexPath.Section].Cells [(int)indexPath.Row] as ITableCellsource)?.OnClick;
			if (delg != null)
				delg ();
		}
	}

}
