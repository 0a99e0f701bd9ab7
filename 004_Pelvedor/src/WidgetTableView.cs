using System;
using System.Collections.Generic;

using CoreGraphics;
using UIKit;

namespace Pelvedor
{
    /// <summary>
    /// Table of widget rows; keeps the rows shown and the view that is active in it.
    /// </summary>
    internal class WidgetTableView : UITableView
    {
        public WidgetTableView(CGRect frame)
            : base(frame)
        {
        }

        /// <summary>
        /// The view opened from a row, if any.
        /// </summary>
        internal UIView ActiveView { get; set; }

        /// <summary>
        /// The rows shown, in order.
        /// </summary>
        internal List<WidgetTableRow> ArrayOfShownValues { get; } = new List<WidgetTableRow>();
    }
}
