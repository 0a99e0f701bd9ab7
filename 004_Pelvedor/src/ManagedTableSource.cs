using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The rows of a list: its items in their order, in cells of one identifier, a section for each
	/// run of items with the same section title. The list that shows it makes, draws and selects
	/// the cells (BaseList.Datasource).
	/// </summary>
	internal class ManagedTableSource : UITableViewSource
	{
		readonly List<object> items;
		readonly string cellIdentifier;
		List<List<object>> sections;

		internal ManagedTableSource(IEnumerable items, string cellIdentifier)
		{
			this.items = items == null ? new List<object>() : items.Cast<object>().ToList();
			this.cellIdentifier = cellIdentifier;
		}

		internal IList<object> Items
		{
			get { return items; }
		}

		/// <summary>
		/// The title of the section of the item; without it all items are in one untitled section.
		/// </summary>
		internal Func<object, string> GetSectionTitle { get; set; }

		internal Func<string, UITableViewCell> CreateCell { get; set; }

		internal Action<object, UITableViewCell, NSIndexPath> DrawCell { get; set; }

		internal Action<object, NSIndexPath> Select { get; set; }

		List<List<object>> Sections
		{
			get
			{
				if (sections != null)
					return sections;
				sections = new List<List<object>>();
				string title = null;
				foreach (var item in items)
				{
					var itemTitle = GetSectionTitle == null ? null : GetSectionTitle(item);
					if (sections.Count == 0 || itemTitle != title)
						sections.Add(new List<object>());
					title = itemTitle;
					sections[sections.Count - 1].Add(item);
				}
				return sections;
			}
		}

		object ItemAt(NSIndexPath indexPath)
		{
			return Sections[(int)indexPath.Section][(int)indexPath.Row];
		}

		public override nint NumberOfSections(UITableView tableView)
		{
			return Sections.Count;
		}

		public override nint RowsInSection(UITableView tableview, nint section)
		{
			return Sections[(int)section].Count;
		}

		public override string TitleForHeader(UITableView tableView, nint section)
		{
			return GetSectionTitle == null ? null : GetSectionTitle(Sections[(int)section][0]);
		}

		/// <summary>
		/// The list draws the cell first (its settings), then a BaseItemCell shows the item.
		/// </summary>
		public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
		{
			var item = ItemAt(indexPath);
			var cell = tableView.DequeueReusableCell(cellIdentifier) ?? (CreateCell != null ? CreateCell(cellIdentifier) : new UITableViewCell(UITableViewCellStyle.Default, cellIdentifier));
			if (DrawCell != null)
				DrawCell(item, cell, indexPath);
			var itemCell = cell as BaseItemCell;
			if (itemCell != null)
				itemCell.Bind(item);
			return cell;
		}

		public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
		{
			if (Select != null)
				Select(ItemAt(indexPath), indexPath);
		}
	}
}
