using UIKit;

namespace Pelvedor
{
    /// <summary>
    /// A screen that shows the screens of its child items inside itself.
    /// </summary>
    interface IAMHostChildWidget
    {
        void SetChildViewController(UIViewController controller);
    }
}
