/*
 * Bridges iOS notification objects to the shared INotificationService. Local notifications are
 * identified by an id stored in their user info under CoreReference.UserInfoKey, and push messages
 * by a data payload dictionary. HandleNotification routes incoming user info to one of these two
 * paths. ProcessNotification extracts the payload, optionally shows its alert on the main thread
 * and forwards it, and creation of local notifications is delegated to the shared service.
 */
using System;
using System.Linq;
using Pelvedor.CMSConnect.SoapAPI;
using Pelvedor.Platform.Pushy;
using Pelvedor.Platform.Web;
using Foundation;
using UIKit;

namespace Pelvedor.Services
{
    [Preserve(AllMembers = true)]
    internal class NotificationServiceIOS : INotificationServiceIOS
    {
        private readonly INotificationService notificationService;

        /// <summary>
        /// Leaves notificationService unset, so only instances built through the public constructor
        /// can forward calls.
        /// </summary>
        private NotificationServiceIOS()
        {
        }

        public NotificationServiceIOS(INotificationService notificationService)
        {
            this.notificationService = notificationService;
        }

        public void CancelLocalNotification(Guid id)
        {
            var notifications = UIKit.UIApplication.SharedApplication.ScheduledLocalNotifications;
            if (notifications == null) return;

            // Matches by comparing the string of the stored user-info value with the Guid's string
            // form. Only the first match is cancelled, and nothing happens when none matches.
            var itemToRemove =
                (from n in notifications
                 let cache = n.UserInfo[CoreReference.UserInfoKey.AsNSString()]
                 where cache != null && cache.ToString() == id.ToString()
                 select n).FirstOrDefault();

            if (itemToRemove == null) return;

            UIKit.UIApplication.SharedApplication.CancelLocalNotification(itemToRemove);
        }

        public void CreateLocalNotification(Guid id, string message, DateTime fireDate, string action, ArgumentStore arguments, LocalNotificationRepeatInterval repeatInterval = LocalNotificationRepeatInterval.None)
        {
            notificationService.CreateLocalNotification(id, message, fireDate, action, arguments, repeatInterval);
        }

        public void ProcessLocalNotification(UILocalNotification notification)
        {
            this.notificationService.ProcessLocalNotification(id: notification.UserInfo[CoreReference.UserInfoKey.AsNSString()].ToString(),
                                                               arguments: new ArgumentStore(location: ArgumentLocation.BackgroundMessage));
        }

        public void ProcessNotification(NSDictionary options, Boolean triggeredFromFinishedLaunching)
        {
            // When triggered from finishedLaunching, we only act on cold-start notifications, to avoid performing web requests at a critical stage during launch
            UILocalNotification localNotif = (UILocalNotification)options.ObjectForKey(UIApplication.LaunchOptionsLocalNotificationKey);
            // With triggeredFromFinishedLaunching true, a local notification in the options is
            // skipped and only the push payload below is examined. Otherwise a local notification
            // is processed off the calling thread and the payload check is skipped.
            if(!triggeredFromFinishedLaunching && localNotif != null)
            {
                Asynchronizer.ExecuteParallel(() => ProcessLocalNotification(localNotif));
                return;
            }

            // Looks up the push data payload by key; when it is missing or not a dictionary,
            // nothing is shown or forwarded.
            var dataPayload = options.FirstOrDefault(x => x.Key.ToString() == PushyNativePlugin.DataPayloadKey);
            var dict = dataPayload.Value as NSDictionary;
            if(dict != null)
            {
                // show alert message
                if(notificationService.ShowMessageOnRunningApplication == true)
                    ShowNotificationMessage(dict);

                // DataPayload should not be null because this is contained in the push message send from the CMS server
                if(dict.ContainsKey(notificationService.ContentIdKey.AsNSString()))
                {
                    // Only payloads carrying a content id reach the shared service, converted to a
                    // standard dictionary.
                    notificationService.ProcessNotification(options: dict.ToStandardDictionary());
                }
            }
        }

        internal UIUserNotificationSettings NotificationSettings { get; private set; }

        public void HandleNotification(NSDictionary userInfo, string actionIdentifier = null, Action completionHandler = null)
        {
            // A local notification carries its id; a push message its data payload.
            if (userInfo != null && userInfo.ContainsKey(CoreReference.UserInfoKey.AsNSString()))
                this.notificationService.ProcessLocalNotification(id: userInfo[CoreReference.UserInfoKey.AsNSString()].ToString(),
                                                                   arguments: new ArgumentStore(location: ArgumentLocation.BackgroundMessage));
            else if (userInfo != null)
            {
                // Push user info is recorded in PushMessages and then processed as a non-launch
                // notification. The completion handler below runs on every path, also when
                // userInfo is null.
                PushMessages.Add(userInfo);
                ProcessNotification(userInfo, false);
            }
            if (completionHandler != null)
                completionHandler();
        }

        public void UserDidRegisterUserNotificationSettings(UIUserNotificationSettings notificationSettings)
        {
            NotificationSettings = notificationSettings;
        }

        private void ShowNotificationMessage(NSDictionary payload)
        {
            // Takes the payload's alert entry only when it is an NSString, and the dialog is shown
            // on the main thread.
            var alert = payload.Where(x => x.Key.ToString() == "alert").Select(x => x.Value as NSString).FirstOrDefault();
            if(alert != null)
            {
                UIApplication.SharedApplication.InvokeOnMainThread(() => {
                    UserMessage.ShowWarning("Notice", alert.ToString());
                });
            }
        }
    }
}
