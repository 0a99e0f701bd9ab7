using System;
using UIKit;

namespace Pelvedor
{
	public delegate void UITableViewSourceDecelerationEventHandler(object sender, UITableViewSourceDecelerationEventArgs e);

	/// <summary>
	/// A list's table started or stopped decelerating after a drag.
	/// </summary>
	public class UITableViewSourceDecelerationEventArgs : EventArgs
	{
		public UITableViewSourceDecelerationEventArgs(UITableView tableView, UIScrollView scrollView)
		{
			TableView = tableView;
			ScrollView = scrollView;
		}

		public UITableView TableView { get; private set; }

		public UIScrollView ScrollView { get; private set; }
	}
}
