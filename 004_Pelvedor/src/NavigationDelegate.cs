/*
 * Before a screen is shown, clears its right bar button when Runtime.IsClassInstalled reports a
 * match for UIMoreListController and the screen's type; other screens are left untouched.
 */
using UIKit;
using Runtime = Pelvedor.Runtime;

namespace Pelvedor
{
    class ColoredIcon
    {
    }

    class DoNotShowEditButtonInMoreTabDelegate : UINavigationControllerDelegate
    {
        public override void WillShowViewController(UINavigationController navigationController, UIViewController viewController, bool animated)
        {
            if (Runtime.IsClassInstalled("UIMoreListController", viewController.GetType()))
            {
                viewController.NavigationItem.RightBarButtonItem = null;
            }
        }
    }
}
