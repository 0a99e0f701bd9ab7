using System.Collections.Generic;
using Foundation;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Shows the groups of settings rows: a section a group, a cell a row with its name and value;
	/// a row with a click action runs it when selected.
	/// </summary>
	class SettingsTableSource : UITableViewSource
	{
		readonly List<SettingsRows> groups;

		internal SettingsTableSource(List<SettingsRows> groups)
		{
			this.groups = groups;
		}

		public override nint NumberOfSections(UITableView tableView)
		{
			return groups.Count;
		}

		public override nint RowsInSection(UITableView tableview, nint section)
		{
			return groups[(int)section].Count;
		}

		public override string TitleForHeader(UITableView tableView, nint section)
		{
			return groups[(int)section].Title;
		}

		public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
		{
			var row = groups[(int)indexPath.Section][(int)indexPath.Row];
			var cell = new UITableViewCell(UITableViewCellStyle.Value1, "SettingsRow");
			cell.TextLabel.Text = row.GetField("name");
			cell.DetailTextLabel.Text = row.GetField("value");
			var switchRow = row as SettingsRowSwitch;
			if (switchRow != null)
				cell.AccessoryView = switchRow.SwitchControl;
			return cell;
		}

		public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
		{
			var row = groups[(int)indexPath.Section][(int)indexPath.Row] as SettingsRow;
			if (row != null && row.CanExecuteClick)
				tableView.ReloadData();
		}
	}
}
