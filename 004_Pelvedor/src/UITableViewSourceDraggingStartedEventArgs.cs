using System;
using UIKit;

namespace Pelvedor
{
	public delegate void UITableViewSourceDraggingStartedEventHandler(object sender, UITableViewSourceDraggingStartedEventArgs e);

	/// <summary>
	/// The user started dragging a list's table.
	/// </summary>
	public class UITableViewSourceDraggingStartedEventArgs : EventArgs
	{
		public UITableViewSourceDraggingStartedEventArgs(UITableView tableView)
		{
			TableView = tableView;
		}

		public UITableView TableView { get; private set; }
	}
}
