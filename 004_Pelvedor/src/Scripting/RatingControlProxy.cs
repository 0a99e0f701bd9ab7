/*
 * Exposes the wrapped view as a DWRatingControl. The Value setter is empty, so a refresh with no
 * handlers does not change the rating.
 */
using Pelvedor.Controls;
using Foundation;

namespace Pelvedor.Scripting
{
    [Preserve(AllMembers = true)]
    internal partial class RatingControlProxy : ControlProxy
    {
        public RatingControlProxy(object view)
            : base(view)
        {
        }

        public DWRatingControl RatingControl
        {
            get { return View as DWRatingControl; }
        }

        public override string Value
        {
            set
            {
            }
        }
    }
}
