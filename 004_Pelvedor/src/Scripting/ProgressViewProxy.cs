/*
 * Exposes the wrapped view as a DWProgressView. Value is overridden with an empty setter, so
 * refreshed text is not shown.
 */
using Pelvedor.Controls;

namespace Pelvedor.Scripting
{
    internal partial class ProgressViewProxy : ControlProxy
    {
        public ProgressViewProxy(object view)
            : base(view)
        {
        }

        public DWProgressView ProgressView
        {
            get { return View as DWProgressView; }
        }

        public override string Value
        {
            set
            {
            }
        }
    }
}
