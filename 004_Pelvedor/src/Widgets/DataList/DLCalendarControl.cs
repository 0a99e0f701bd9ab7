using System;

using UIKit;
using CoreGraphics;
using Foundation;

using AM.IOS;
using Pelvedor.ActionScript;
using Pelvedor.DataModel;
using Pelvedor.Messages;
using Pelvedor.StaticResources;
using Pelvedor.Widgets.SelectionList.IOS;

namespace Pelvedor.Widgets.DataList
{
	/// <summary>
	/// Shows the data list as a calendar and reports the selected days through the callback.
	/// </summary>
	class DLCalendarControl : DLControl
	{
		internal override Environment.DataListView ViewType { get { return Environment.DataListView.Calendar; } }

		protected override void SetupControl()
		{
			var calendar = Control as DWCalendarView;
			if (calendar == null)
				return;

			// The control is set up only when the base class allows it; initialising twice would
			// attach a second date handler.
			if (!CheckCanSetupControl(false))
				return;

			calendar.Initialize();
			calendar.DateChanged += delegate 
			{
				callback(calendar.Days);
			};

			calendar.Container = owner;
			calendar.Context = "DataList" ;

			RefreshControl();

			calendar.ContentMode = UIViewContentMode.ScaleToFill;
			calendar.InvalidateIntrinsicContentSize();
			// The calendar's size depends on its content, so the owning layout is asked to lay out
			// again.
			owner.frameLayout.SetNeedsLayout();

		}

		protected override void HandleDataChanged()
		{
			RefreshControl();
		}

		internal override void CleanUp()
		{
			var calendar = Control as DWCalendarView;
			if (calendar == null)
				return;

			// Only the handler stored in callback can be removed; the anonymous delegate attached
			// in SetupControl stays attached.
			calendar.DateChanged -= callback;
		}
	}
}
