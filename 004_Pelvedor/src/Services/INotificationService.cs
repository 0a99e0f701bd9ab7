using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Pelvedor.Services
{
    /// <summary>
    /// Push notification state and the device token, plus command libraries for handling
    /// notification actions.
    /// </summary>
    internal interface INotificationService
    {
        bool NotificationsEnabled { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        string NotificationToken { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
		/// handles a notification that was received in the background. 
		/// </summary>
		/// <param name="action">The action to take.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void HandleNotificationAction(string action);

        /// <summary>
        /// Registered by type argument only. TLibrary must implement ICommandMethodLibrary.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void RegisterCommandLibrary<TLibrary>() where TLibrary : ICommandMethodLibrary;

        /// <summary>
        /// Each enable and disable method comes in a synchronous bool form and an async
        /// Task&lt;bool&gt; form.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool EnablePushNotifications();

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<bool> EnablePushNotificationsAsync();

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool DisablePushNotifications();

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<bool> DisablePushNotificationsAsync();

        /// <summary>
        /// Whether the alert of a push message is shown while the app is running.
        /// </summary>
        bool ShowMessageOnRunningApplication { get; }

        /// <summary>
        /// The key of a push message's data that names the content it is about.
        /// </summary>
        string ContentIdKey { get; }

        /// <summary>
        /// Schedules a local notification under the id; its action and arguments are kept until it
        /// is processed.
        /// </summary>
        void CreateLocalNotification(Guid id, string message, DateTime fireDate, string action, ArgumentStore arguments, LocalNotificationRepeatInterval repeatInterval = LocalNotificationRepeatInterval.None);

        /// <summary>
        /// Handles the local notification with the id: runs the action it was created with.
        /// </summary>
        void ProcessLocalNotification(string id, ArgumentStore arguments);

        /// <summary>
        /// Handles the data of a push message.
        /// </summary>
        void ProcessNotification(Dictionary<string, object> options);

        /// <summary>
        /// Shows the message in the app; a tap on it runs the handler. The sender is what the
        /// message is about.
        /// </summary>
        void ShowNotification(string message, Action<Foundation.NSNotification> tapped, object sender);

        /// <summary>
        /// Takes the message ShowNotification shows away.
        /// </summary>
        void CloseCurrentNoticiation();
    }
}
