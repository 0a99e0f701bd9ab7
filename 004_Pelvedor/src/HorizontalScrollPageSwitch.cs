using UIKit;

namespace Pelvedor
{
    /// <summary>
    /// Raised when a paging scroll view moves from oldPage to newPage.
    /// </summary>
    delegate void HorizontalScrollPageSwitch(int newPage, int oldPage, UIScrollView scrollView);
}
