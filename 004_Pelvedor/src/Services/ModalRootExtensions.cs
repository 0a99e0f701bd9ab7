using UIKit;

namespace Pelvedor.Services
{
    /// <summary>
    /// Whether a controller is shown inside a modal navigation, and that navigation.
    /// </summary>
    internal static class ModalRootExtensions
    {
        /// <summary>
        /// True when the controller, or the navigation it is in, is presented modally.
        /// </summary>
        internal static bool IsModalRoot(this UIViewController controller)
        {
            return GetModalRoot(controller) != null;
        }

        /// <summary>
        /// The modally presented navigation the controller is (in); null when there is none.
        /// </summary>
        internal static UINavigationController GetModalRoot(this UIViewController controller)
        {
            if(controller == null)
                return null;
            UINavigationController navController = controller as UINavigationController ?? controller.NavigationController;
            if(navController != null && navController.PresentingViewController != null)
                return navController;
            return null;
        }
    }
}
