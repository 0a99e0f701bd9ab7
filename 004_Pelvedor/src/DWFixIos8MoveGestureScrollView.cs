/*
 * A plain UIScrollView subclass whose only constructor passes the frame on.
 */
using UIKit;
using CoreGraphics;

namespace Pelvedor
{
    class DWFixIos8MoveGestureScrollView : UIScrollView
    {
        public DWFixIos8MoveGestureScrollView(CGRect rect) : base(rect)
        {

        }
    }
}
