using System;

using UIKit;

namespace Pelvedor
{
    /// <summary>
    /// Hands out the app's root and child-container controllers.
    /// </summary>
    internal interface IViewControllerProviderService
    {
        /// <summary>
        /// The controller of the given type, or orDefault's when there is none.
        /// </summary>
        UIViewController GetOrDefaultBy(ViewControllerType type, Func<UIViewController> orDefault);
    }
}
