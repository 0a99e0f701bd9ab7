/*
 * Exposes the wrapped view as a DWPickerWheelView. Its Value setter is empty, so a refresh with no
 * handlers leaves the wheel as it is.
 */
using Pelvedor.Controls;
using Foundation;

namespace Pelvedor.Scripting
{
    [Preserve(AllMembers = true)]
    internal partial class PickerWheelProxy : ControlProxy
    {
        public PickerWheelProxy(object view)
            : base(view)
        {
        }

        public DWPickerWheelView PickerWheel
        {
            get { return View as DWPickerWheelView; }
        }

        public override string Value
        {
            set
            {
            }
        }
    }
}
