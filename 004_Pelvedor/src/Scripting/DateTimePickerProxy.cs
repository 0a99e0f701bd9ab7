/*
 * Exposes the wrapped view as a DWDatePickerView. Its Value setter is empty, so a refresh with no
 * handlers leaves the picker unchanged.
 */
using Pelvedor.Controls;
using Foundation;

namespace Pelvedor.Scripting
{
    [Preserve(AllMembers = true)]
    internal partial class DateTimePickerProxy : ControlProxy
    {
        public DateTimePickerProxy(object view)
            : base(view)
        {
        }

        public DWDatePickerView DatePicker
        {
            get { return View as DWDatePickerView; }
        }

        public override string Value
        {
            set
            {
            }
        }
    }
}
