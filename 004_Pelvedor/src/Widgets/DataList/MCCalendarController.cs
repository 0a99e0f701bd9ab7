using System.Collections.Generic;
using CoreAnimation;
using Foundation;
using UIKit;

namespace Pelvedor.Widgets.DataList
{
	/// <summary>
	/// A calendar screen around a list: the list (its widget) fills it, under the list's title; the
	/// marked rows are kept and the timing function moves between days.
	/// </summary>
	internal class MCCalendarController : UIViewController
	{
		readonly UITableView tableView;
		readonly DLController list;

		internal MCCalendarController(UITableView tableView, DLController list, CAMediaTimingFunction timingFunction, List<NSIndexPath> markedRows, bool multipleSelection)
		{
			this.tableView = tableView;
			this.list = list;
			TimingFunction = timingFunction;
			MarkedRows = markedRows;
			MultipleSelection = multipleSelection;
		}

		internal CAMediaTimingFunction TimingFunction { get; private set; }

		internal List<NSIndexPath> MarkedRows { get; private set; }

		internal bool MultipleSelection { get; private set; }

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			if (list == null)
				return;
			Title = list.Title;
			// A list handed a bare view of its own before it loaded one has not set up its screen: it
			// does so here, as it would have on loading.
			if (list.View.Subviews.Length == 0)
				list.ViewDidLoad();
			AddChildViewController(list);
			list.View.Frame = View.Bounds;
			View.AddSubview(list.View);
			list.DidMoveToParentViewController(this);
		}

		public override void ViewWillAppear(bool animated)
		{
			base.ViewWillAppear(animated);
			if (list != null)
				list.ViewWillAppear(animated);
		}

		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);
			if (list != null)
				list.ViewDidAppear(animated);
		}
	}
}
