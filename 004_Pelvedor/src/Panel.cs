using System;
using System.Collections.Generic;
using System.Linq;

using UIKit;

namespace Pelvedor
{
    /// <summary>
    /// The designer's panel: turns the pages' views into widgets and gives each widget its page.
    /// </summary>
    internal static class Panel
    {
        internal static WidgetBase[] GenerateWidgets(UIView[] views)
        {
            return views.Select(Widget.OnCreateWidget).ToArray();
        }

        internal static void MergeWidgets(IEnumerable<ApplicationItem> pages, WidgetBase[] widgets)
        {
            var i = 0;
            foreach (var page in pages)
            {
                if (i >= widgets.Length)
                    break;
                if (widgets[i] != null)
                    widgets[i].ApplicationItem = page;
                i++;
            }
        }
    }
}
