using Foundation;

namespace Pelvedor
{
    /// <summary>
    /// The app-wide object that stands as delegate for UIKit callbacks that have no controller of
    /// their own, such as the animation of the favourite button.
    /// </summary>
    internal class ApplicationEvents : NSObject
    {
        /// <summary>
        /// The one instance; it lives as long as the app.
        /// </summary>
        internal static ApplicationEvents Instance { get; } = new ApplicationEvents();

        ApplicationEvents()
        {
        }
    }
}
