using System;

using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The refresh control of a pull-to-refresh table: it sits in the table, and a pull on it starts
	/// the table's refresh.
	/// </summary>
	internal class TodayUIRefreshControl : UIRefreshControl
	{
		internal TodayUIRefreshControl (PullToRefreshTableView tableView)
		{
			tableView.AddSubview (this);
			ValueChanged += (sender, e) => tableView.OnPullToRefresh ();
		}
	}
}
