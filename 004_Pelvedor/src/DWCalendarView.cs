using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A month calendar: marks the days that have data and reports the days the user selects
	/// through DateChanged.
	/// </summary>
	internal class DWCalendarView : UIView
	{
		DateTime[] days = new DateTime[0];
		DateTime[] markedDays = new DateTime[0];

		internal DWCalendarView () : base () { }
		internal DWCalendarView (CGRect frame) : base (frame) { }

		/// <summary>
		/// Raised with the selected days when the selection changes.
		/// </summary>
		internal event Action<DateTime[]> DateChanged;

		/// <summary>
		/// The selected days, without time.
		/// </summary>
		internal DateTime[] Days {
			get { return days; }
		}

		/// <summary>
		/// The days that have data, without time.
		/// </summary>
		internal DateTime[] MarkedDays {
			get { return markedDays; }
			set {
				markedDays = (value ?? new DateTime[0]).Select (d => d.Date).Distinct ().OrderBy (d => d).ToArray ();
				SetNeedsDisplay ();
			}
		}

		internal object Container { get; set; }

		internal string Context { get; set; }

		/// <summary>
		/// Shows the current month, with nothing selected.
		/// </summary>
		internal void Initialize ()
		{
			days = new DateTime[0];
			Month = DateTime.Today;
		}

		internal DateTime Month { get; private set; }

		/// <summary>
		/// Selects the days and reports them.
		/// </summary>
		internal void SelectDays (IEnumerable<DateTime> selection)
		{
			days = (selection ?? Enumerable.Empty<DateTime> ()).Select (d => d.Date).Distinct ().OrderBy (d => d).ToArray ();
			DateChanged?.Invoke (days);
		}

		public override CGSize IntrinsicContentSize {
			// Six weeks of seven days at 44 points a row, under a 44-point month title.
			get { return new CGSize (Bounds.Width, 44 * 7); }
		}
	}
}
