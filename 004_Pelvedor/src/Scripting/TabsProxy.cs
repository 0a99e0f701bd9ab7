/*
 * Exposes the wrapped view as a DWTabView. The Value setter is empty, so a refresh with no
 * handlers leaves the selected tab as it is.
 */
using Pelvedor.Controls;
using Foundation;

namespace Pelvedor.Scripting
{
    [Preserve(AllMembers = true)]
    internal partial class TabsProxy : ControlProxy
    {
        public TabsProxy(object view)
            : base(view)
        {
        }

        public override string Value
        {
            set
            {
            }
        }

        public DWTabView Tab
        {
            get { return View as DWTabView; }
        }
    }
}
