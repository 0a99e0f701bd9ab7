using System;

using UIKit;

namespace Pelvedor
{
    /// <summary>
    /// One row of a WidgetTableView: its item, its cell and the view selected in it.
    /// </summary>
    internal class WidgetTableRow
    {
        internal ApplicationItem Item { get; set; }

        internal WidgetTableViewCell Cell { get; set; }

        internal UIView SelectedView { get; set; }
    }
}
