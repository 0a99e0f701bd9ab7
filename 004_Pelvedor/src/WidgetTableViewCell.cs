using System;

using UIKit;

namespace Pelvedor
{
    /// <summary>
    /// Cell of a WidgetTableView row; keeps the view selected in it.
    /// </summary>
    internal class WidgetTableViewCell : UITableViewCell
    {
        internal UIView SelectedView { get; set; }
    }
}
