/*
 * Handles push and local notifications on iOS. Push registration goes through UIApplication, and a
 * received push message is reduced to its content id and passed to NotificationReceived listeners.
 * A local notification is scheduled with only its id in UserInfo; its action, arguments and repeat
 * setting are kept in localNotifications and written to an XML file, so ProcessLocalNotification
 * can look them up after a restart, run the action through the command handler and raise
 * LocalNotificationProcessed. ShowNotification keeps at most one alert on screen.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Threading.Tasks;
using Foundation;
using UIKit;

using Pelvedor.CMSConnect.SoapAPI;
using Pelvedor.DataModel;

namespace Pelvedor.Services
{
	[Preserve(AllMembers = true)]
	class NotificationService : INotificationService
	{
		private readonly Lazy<INotificationServiceIOS> platformNotificationService;

		#region INotificationService implementation

		/// <summary>
		/// Set by EnablePushNotifications and DisablePushNotifications.
		/// </summary>
		public virtual bool NotificationsEnabled { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
		public virtual string NotificationToken { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public NotificationService()
		{
			// The handler must exist before any library is registered, since
			// RegisterCommandLibrary passes straight to it.
			commandHandler = new CommandHandler("Notification", typeof(CommandMethodAttribute));
			RegisterCommandLibrary<NotificationCommandMethodLibrary>();
			// Loads entries saved before the last shutdown, so notifications scheduled then can
			// still be processed.
			LoadLocalNotifications();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CancelLocalNotification(Guid notificationId)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void HandleNotificationAction(string action)
		{
			if (string.IsNullOrEmpty(action))
				return;
			// The action text is run as a command by the handler built in the constructor.
			commandHandler.Execute(action);
		}

		private CommandHandler commandHandler;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RegisterCommandLibrary(Type commandLibraryType)
		{
			commandHandler.RegisterCommandLibrary(commandLibraryType);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RegisterCommandLibrary<TLibrary>() where TLibrary : ICommandMethodLibrary
		{
			RegisterCommandLibrary(typeof(TLibrary));
		}

		public bool ShowMessageOnRunningApplication { get; set; } = true;

		public string ContentIdKey
		{
			// Key under which ProcessNotification looks for the content id in a push message's
			// options.
			get { return "contentId"; }
		}

		/// <summary>
		/// Raised with the content id and the data of each push message handled.
		/// </summary>
		internal event Action<string, Dictionary<string, object>> NotificationReceived;

		/// <summary>
		/// Raised with the action and arguments of each local notification handled.
		/// </summary>
		internal event Action<string, ArgumentStore> LocalNotificationProcessed;

		private class LocalNotificationEntry
		{
			internal string Action;
			internal ArgumentStore Arguments;
			internal LocalNotificationRepeatInterval RepeatInterval;
		}

		/// <summary>
		/// Keyed by the Guid's default string form; it also serves as the lock for itself and its
		/// file.
		/// </summary>
		private readonly Dictionary<string, LocalNotificationEntry> localNotifications = new Dictionary<string, LocalNotificationEntry>();

		/// <summary>
		/// Asks the user for alerts, badges and sounds and registers for push messages; true once
		/// the device is registered.
		/// </summary>
		public bool EnablePushNotifications()
		{
			var application = UIApplication.SharedApplication;
			application.RegisterUserNotificationSettings(UIUserNotificationSettings.GetSettingsForTypes(UIUserNotificationType.Alert | UIUserNotificationType.Badge | UIUserNotificationType.Sound, null));
			application.RegisterForRemoteNotifications();
			// Read straight after the requests, without waiting for the user's answer or the
			// registration callback, so it reports the state at that moment.
			NotificationsEnabled = application.IsRegisteredForRemoteNotifications;
			return NotificationsEnabled;
		}

		public Task<bool> EnablePushNotificationsAsync()
		{
			var result = new TaskCompletionSource<bool>();
			// Runs on the main thread, as UIKit calls need; the task completes once that block has
			// run.
			UIApplication.SharedApplication.BeginInvokeOnMainThread(() => result.SetResult(EnablePushNotifications()));
			return result.Task;
		}

		/// <summary>
		/// Unregisters from push messages and forgets the token.
		/// </summary>
		public bool DisablePushNotifications()
		{
			UIApplication.SharedApplication.UnregisterForRemoteNotifications();
			NotificationsEnabled = false;
			NotificationToken = null;
			return true;
		}

		public Task<bool> DisablePushNotificationsAsync()
		{
			var result = new TaskCompletionSource<bool>();
			UIApplication.SharedApplication.BeginInvokeOnMainThread(() => result.SetResult(DisablePushNotifications()));
			return result.Task;
		}

		public void CreateLocalNotification(Guid id, string message, DateTime fireDate, string action, ArgumentStore arguments, LocalNotificationRepeatInterval repeatInterval = LocalNotificationRepeatInterval.None)
		{
			lock (localNotifications)
			{
				// An existing entry with the same id is replaced; saving inside the lock keeps the
				// file in step with the dictionary.
				localNotifications[id.ToString()] = new LocalNotificationEntry { Action = action, Arguments = arguments, RepeatInterval = repeatInterval };
				SaveLocalNotifications();
			}

			var notification = new UILocalNotification
			{
				AlertBody = message,
				AlertAction = action,
				FireDate = (NSDate)fireDate,
				SoundName = UILocalNotification.DefaultSoundName,
				UserInfo = NSDictionary.FromObjectAndKey(new NSString(id.ToString()), new NSString(CoreReference.UserInfoKey))
			};
			UIApplication.SharedApplication.ScheduleLocalNotification(notification);
		}

		/// <summary>
		/// Runs the action of the local notification with the id; a notification that does not
		/// repeat is forgotten. An unknown id is logged and ignored.
		/// </summary>
		public void ProcessLocalNotification(string id, ArgumentStore arguments)
		{
			LocalNotificationEntry entry;
			lock (localNotifications)
			{
				if (id == null || !localNotifications.TryGetValue(id, out entry))
				{
					Debug.TraceFormat("no local notification {0}", id);
					return;
				}
				// A repeating notification keeps its entry for its next firing.
				if (entry.RepeatInterval == LocalNotificationRepeatInterval.None)
				{
					localNotifications.Remove(id);
					SaveLocalNotifications();
				}
			}

			// Stored arguments overwrite same-named caller arguments in place: stored {a:1} and
			// caller {a:2, b:3} give {a:1, b:3}. Without caller arguments, the stored ones are
			// passed on unchanged.
			if (entry.Arguments != null && arguments != null)
				foreach (var argument in entry.Arguments)
					arguments[argument.Key] = argument.Value;

			// The command runs before listeners hear of it.
			HandleNotificationAction(entry.Action);
			var handler = LocalNotificationProcessed;
			if (handler != null)
				handler(entry.Action, arguments ?? entry.Arguments);
		}

		/// <summary>
		/// Hands the content id of a push message on; a message without one is ignored.
		/// </summary>
		public void ProcessNotification(Dictionary<string, object> options)
		{
			object contentId;
			// A missing or null content id ends here; any other value is passed on as its ToString
			// text.
			if (options == null || !options.TryGetValue(ContentIdKey, out contentId) || contentId == null)
				return;

			var handler = NotificationReceived;
			if (handler != null)
				handler(contentId.ToString(), options);
		}

		#endregion

		/// <summary>
		/// The file the scheduled local notifications' actions and arguments are kept in, so they
		/// run when one fires after a restart.
		/// </summary>
		private static string LocalNotificationsFile
		{
			get { return System.IO.Path.Combine(ContextService.Context.CacheLocation, "LocalNotifications.xml"); }
		}

		private void SaveLocalNotifications()
		{
			// The whole dictionary is rewritten each time; both callers hold the lock on
			// localNotifications.
			var root = new System.Xml.Linq.XElement("notifications");
			foreach (var pair in localNotifications)
			{
				var element = new System.Xml.Linq.XElement("notification",
					new System.Xml.Linq.XAttribute("id", pair.Key),
					new System.Xml.Linq.XAttribute("action", pair.Value.Action ?? string.Empty),
					new System.Xml.Linq.XAttribute("repeat", pair.Value.RepeatInterval));
				if (pair.Value.Arguments != null)
					foreach (var argument in pair.Value.Arguments)
						element.Add(new System.Xml.Linq.XElement("argument", new System.Xml.Linq.XAttribute("name", argument.Key), Convert.ToString(argument.Value, System.Globalization.CultureInfo.InvariantCulture)));
				root.Add(element);
			}
			// Creates the cache folder if it is missing, before the file is saved.
			System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(LocalNotificationsFile));
			root.Save(LocalNotificationsFile);
		}

		private void LoadLocalNotifications()
		{
			if (!System.IO.File.Exists(LocalNotificationsFile))
				return;
			try
			{
				// XElement.Load parses the whole file before any entry is taken, so a malformed
				// file yields no entries.
				foreach (var element in System.Xml.Linq.XElement.Load(LocalNotificationsFile).Elements("notification"))
				{
					var arguments = new ArgumentStore();
					foreach (var argument in element.Elements("argument"))
						arguments[(string)argument.Attribute("name")] = argument.Value;
					LocalNotificationRepeatInterval repeat;
					// An unreadable or missing repeat value leaves repeat at the enum's default
					// value.
					Enum.TryParse((string)element.Attribute("repeat"), out repeat);
					// A later element with the same id replaces an earlier one.
					localNotifications[(string)element.Attribute("id")] = new LocalNotificationEntry { Action = (string)element.Attribute("action"), Arguments = arguments, RepeatInterval = repeat };
				}
			}
			catch (System.Xml.XmlException e)
			{
				Debug.TraceFormat("unreadable local notifications: {0}", e.Message);
			}
		}

		[Preserve(AllMembers = true)]
		internal class NotificationCommandMethodLibrary : ICommandMethodLibrary
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			public NotificationCommandMethodLibrary()
			{
				// Same name as the one given to the CommandHandler in the service's constructor.
				Name = "Notification";
			}

			public ExposureLevel LevelOfExposure { [MethodImpl(MethodImplOptions.NoInlining)] get; }
			public string Name { [MethodImpl(MethodImplOptions.NoInlining)] get; }

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Initialize()
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[PelvedorMethod]
			[Obfuscation(Exclude = true)]
			private void UpdateAppUser()
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[Obfuscation(Exclude = true)]
			[PelvedorMethod]
			private void ShowLIC(Guid attendeesApplicationItemId, string targetLinkedInUserId, bool fromFinishedLaunching, string message)
			{
			}
		}
	
		/// <summary>
		/// The alert ShowNotification has on screen, or null once it is tapped or closed.
		/// </summary>
		UIAlertView currentNotification;

		public void ShowNotification(string message, Action<NSNotification> tapped, object sender)
		{
			// Any alert still shown is dismissed first, so only the newest stays.
			CloseCurrentNoticiation();
			currentNotification = new UIAlertView(string.Empty, message, null, "OK");
			// Tapping clears the field before the callback runs; the callback always gets null.
			currentNotification.Clicked += (s, e) =>
			{
				currentNotification = null;
				if (tapped != null)
					tapped(null);
			};
			currentNotification.Show();
		}

		public void CloseCurrentNoticiation()
		{
			var shown = currentNotification;
			// Cleared before dismissal, so the alert no longer counts as current whatever happens
			// during dismissal.
			currentNotification = null;
			if (shown != null)
				shown.DismissWithClickedButtonIndex(-1, false);
		}
	}
}
