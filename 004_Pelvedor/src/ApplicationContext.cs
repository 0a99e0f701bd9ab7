using UIKit;

namespace Pelvedor
{
    /// <summary>
    /// The running application's context, kept in the service locator.
    /// </summary>
    internal class ApplicationContext
    {
        /// <summary>
        /// The application definition that is running.
        /// </summary>
        internal ApplicationInfo Application { get; set; }

        /// <summary>
        /// Opens the item from the screen on top: that screen shows it as its child.
        /// </summary>
        internal static void NavigateOrPushItem(ApplicationItem item)
        {
            if (item == null)
                return;
            UIViewController top = UIApplication.SharedApplication?.KeyWindow?.RootViewController;
            while (top != null)
            {
                if (top.PresentedViewController != null)
                    top = top.PresentedViewController;
                else if (top is UINavigationController navigation && navigation.TopViewController != null)
                    top = navigation.TopViewController;
                else
                    break;
            }
            (top as WidgetBase)?.ShowChild(item);
        }
    }
}
