using System;
using System.Linq;

using UIKit;
using CoreGraphics;
using Foundation;

using Pelvedor.DataModel;

namespace Pelvedor.Widgets.DataList
{
	/// <summary>
	/// Shows the data list as a calendar and reports the selected days through the callback.
	/// </summary>
	class DLCalendarControl : DLControl
	{
		internal override Environment.DataListView ViewType { get { return Environment.DataListView.Calendar; } }

		internal DLCalendarControl(DLSettings settings)
			: base(settings)
		{
		}

		DWCalendarView calendarView;
		bool didSetupControl;

		/// <summary>
		/// The calendar this control shows, made on first use to fill the control.
		/// </summary>
		internal UIView Control
		{
			get
			{
				if (calendarView == null)
				{
					calendarView = new DWCalendarView(Bounds);
					calendarView.AutoresizingMask = UIViewAutoresizing.FlexibleDimensions;
					AddSubview(calendarView);
				}
				return calendarView;
			}
		}

		/// <summary>
		/// The calendar's container: this control.
		/// </summary>
		DLCalendarControl owner
		{
			get { return this; }
		}

		UIView frameLayout
		{
			get { return this; }
		}

		/// <summary>
		/// True once; with force, also when the control was set up before.
		/// </summary>
		bool CheckCanSetupControl(bool force)
		{
			if (didSetupControl && !force)
				return false;
			didSetupControl = true;
			return true;
		}

		/// <summary>
		/// Selecting days shows only the rows that start on one of them; no selection shows all.
		/// </summary>
		void callback(DateTime[] days)
		{
			if (DataContainer == null)
				return;
			DataContainer.AdditionalFilter = days == null || days.Length == 0
				? null
				: item => StartOf(item).HasValue && days.Contains(StartOf(item).Value.Date);
			DataContainer.Update(true);
		}

		static DateTime? StartOf(CMSListContent item)
		{
			DateTime start;
			return item != null && DateTime.TryParse(item.ValidFrom, out start) ? start : null;
		}

		/// <summary>
		/// Marks the days on which the rows start.
		/// </summary>
		void RefreshControl()
		{
			var calendar = Control as DWCalendarView;
			var rows = DataSource != null ? DataSource.VisibleData : null;
			if (calendar == null || rows == null)
				return;
			calendar.MarkedDays = rows.Select(StartOf).Where(d => d.HasValue).Select(d => d.Value).ToArray();
		}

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
