using System;
using UIKit;

namespace Pelvedor
{
	public delegate void UITableViewSourceDraggingEndedEventHandler(object sender, UITableViewSourceDraggingEndedEventArgs e);

	/// <summary>
	/// The user let go of a list's table; WillDecelerate tells whether it keeps moving.
	/// </summary>
	public class UITableViewSourceDraggingEndedEventArgs : EventArgs
	{
		public UITableViewSourceDraggingEndedEventArgs(UITableView tableView, bool willDecelerate)
		{
			TableView = tableView;
			WillDecelerate = willDecelerate;
		}

		public UITableView TableView { get; private set; }

		public bool WillDecelerate { get; private set; }
	}
}
