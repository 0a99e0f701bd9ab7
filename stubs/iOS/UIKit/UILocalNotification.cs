// Stand-in of the iOS SDK: a local notification and the user's notification settings, kept as their values.
using System;
using Foundation;

namespace UIKit
{
	public class UILocalNotification : NSObject
	{
		public static NSString DefaultSoundName { get; } = new NSString ("UILocalNotificationDefaultSoundName");

		public UILocalNotification () { }

		public virtual NSDate FireDate { get; set; }
		public virtual string AlertBody { get; set; }
		public virtual string AlertTitle { get; set; }
		public virtual string AlertAction { get; set; }
		public virtual string AlertLaunchImage { get; set; }
		public virtual bool HasAction { get; set; } = true;
		public virtual string SoundName { get; set; }
		public virtual nint ApplicationIconBadgeNumber { get; set; }
		public virtual NSDictionary UserInfo { get; set; }
		public virtual string Category { get; set; }
	}

	public class UIUserNotificationSettings : NSObject
	{
		UIUserNotificationSettings (UIUserNotificationType types, NSSet categories) { Types = types; Categories = categories; }

		public static UIUserNotificationSettings GetSettingsForTypes (UIUserNotificationType types, NSSet categories) => new UIUserNotificationSettings (types, categories);

		public virtual UIUserNotificationType Types { get; }
		public virtual NSSet Categories { get; }
	}
}
