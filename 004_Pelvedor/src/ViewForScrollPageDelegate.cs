using UIKit;

namespace Pelvedor
{
    /// <summary>
    /// Gives the view for one page of a LazyPageingScrollView.
    /// </summary>
    delegate UIView ViewForScrollPageDelegate(int page);
}
