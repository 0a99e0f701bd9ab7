using Pelvedor.Services;
using UIKit;

namespace Pelvedor
{
    /// <summary>
    /// What the app's screens share: the configuration of the running app and the screen on top.
    /// </summary>
    static class Forms
    {
        /// <summary>
        /// The running application's configuration, read from its settings.
        /// </summary>
        internal static ContextConfig ContextConfig
        {
            get { return new ContextConfig(ContextService.Context.GetApplicationOrNull()?.Settings); }
        }

        /// <summary>
        /// The controller the user sees: the key window's root, through what it presents and the
        /// top of its navigation; null without a key window.
        /// </summary>
        internal static UIViewController TopViewController()
        {
            var top = UIApplication.SharedApplication?.KeyWindow?.RootViewController;
            while (top != null)
            {
                if (top.PresentedViewController != null)
                    top = top.PresentedViewController;
                else if (top is UINavigationController && ((UINavigationController)top).TopViewController != null)
                    top = ((UINavigationController)top).TopViewController;
                else
                    break;
            }
            return top;
        }
    }
}
