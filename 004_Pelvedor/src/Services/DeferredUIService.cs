using System;
using System.Collections.Generic;
using UIKit;

namespace Pelvedor.Services
{
    /// <summary>
    /// Base of the services that show a system screen (calendar editor, mail composer, share sheet):
    /// their screen work is deferred to the main loop, and the screens they have open are tracked
    /// until they are dismissed.
    /// </summary>
    internal abstract class DeferredUIService
    {
        private static readonly List<object> openMessageBlocks = new List<object>();

        /// <summary>
        /// The system screens and alerts a service has presented and not yet dismissed.
        /// </summary>
        internal static List<object> OpenMessageBlocks
        {
            get { return openMessageBlocks; }
        }

        /// <summary>
        /// The service that last presented a screen.
        /// </summary>
        internal static DeferredUIService PresentingService { get; private set; }

        /// <summary>
        /// The app's root controller, which presents the services' screens.
        /// </summary>
        protected UIViewController ApplicationController
        {
            get
            {
                var window = UIApplication.SharedApplication.KeyWindow;
                return window == null ? null : window.RootViewController;
            }
        }

        /// <summary>
        /// Runs the action on the main loop: queued after the current work, or, when wait is set,
        /// run at once and waited for.
        /// </summary>
        protected void ExecuteDeferredUIAction(Action action, bool wait = false)
        {
            if (wait)
                UIApplication.SharedApplication.InvokeOnMainThread(action);
            else
                UIApplication.SharedApplication.BeginInvokeOnMainThread(action);
        }

        /// <summary>
        /// Marks this service as the one whose screen is about to be shown.
        /// </summary>
        protected void MarkViewAndService()
        {
            PresentingService = this;
        }
    }
}
