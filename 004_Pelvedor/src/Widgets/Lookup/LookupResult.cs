/*
 * Carries a picked lookup row: the value it stores and the text shown for it.
 */
using Foundation;
using UIKit;

using Pelvedor.Widgets.DataList;
using Pelvedor.Widgets;

namespace Pelvedor.Widgets.Lookup
{
    internal class LookupResult
    {
        internal object DisplayValue { get; set; }
        internal object Value { get; set; }
    }
}
