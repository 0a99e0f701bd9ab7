using System;
using System.Runtime.CompilerServices;
using Foundation;
using UIKit;

namespace Pelvedor.Services
{
    /// <summary>
    /// Hands iOS notification payloads over for processing.
    /// </summary>
    internal interface INotificationServiceIOS
    {
        /// <summary>
        /// triggeredFromFinishedLaunching tells a payload received at app launch apart from one
        /// received while running.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ProcessNotification(NSDictionary options, bool triggeredFromFinishedLaunching);

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ProcessLocalNotification(UILocalNotification notification);

        /// <summary>
        /// Handles a notification the app received while running, or the action the user chose on
        /// it; completionHandler is called when done.
        /// </summary>
        void HandleNotification(NSDictionary userInfo, string actionIdentifier = null, Action completionHandler = null);

        /// <summary>
        /// The notification settings the user allowed.
        /// </summary>
        void UserDidRegisterUserNotificationSettings(UIUserNotificationSettings notificationSettings);
    }
}
