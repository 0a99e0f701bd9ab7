// Stand-in of the iOS SDK: the device, an iPhone in portrait running iOS 9.3, with no battery reading or proximity sensor.
using System;
using Foundation;

namespace UIKit
{
	public class UIDevice : NSObject
	{
		UIDevice () { }

		public static UIDevice CurrentDevice { get; } = new UIDevice ();

		public static NSString OrientationDidChangeNotification { get; } = new NSString ("UIDeviceOrientationDidChangeNotification");

		public static class Notifications
		{
			public static NSObject ObserveOrientationDidChange (EventHandler<NSNotificationEventArgs> handler) =>
				NSNotificationCenter.DefaultCenter.AddObserver (OrientationDidChangeNotification, n => handler (null, new NSNotificationEventArgs (n)));
		}
		public static NSString BatteryLevelDidChangeNotification { get; } = new NSString ("UIDeviceBatteryLevelDidChangeNotification");
		public static NSString BatteryStateDidChangeNotification { get; } = new NSString ("UIDeviceBatteryStateDidChangeNotification");
		public static NSString ProximityStateDidChangeNotification { get; } = new NSString ("UIDeviceProximityStateDidChangeNotification");

		public virtual string Name => "iPhone";
		public virtual string Model => "iPhone";
		public virtual string LocalizedModel => "iPhone";
		public virtual string SystemName => "iOS";
		public virtual string SystemVersion => "9.3";
		public virtual UIUserInterfaceIdiom UserInterfaceIdiom => UIUserInterfaceIdiom.Phone;
		public virtual UIDeviceOrientation Orientation => UIDeviceOrientation.Portrait;
		public virtual bool GeneratesDeviceOrientationNotifications { get; private set; }
		public virtual bool MultitaskingSupported => true;
		public virtual bool BatteryMonitoringEnabled { get; set; }
		public virtual float BatteryLevel => -1;
		public virtual UIDeviceBatteryState BatteryState => UIDeviceBatteryState.Unknown;
		public virtual bool ProximityMonitoringEnabled { get => false; set { } }
		public virtual bool ProximityState => false;
		public virtual NSUuid IdentifierForVendor { get; } = new NSUuid ("6A2D3C9E-1F0B-4E57-9A8C-3B5D7E9F1A2C");

		public virtual void BeginGeneratingDeviceOrientationNotifications () => GeneratesDeviceOrientationNotifications = true;
		public virtual void EndGeneratingDeviceOrientationNotifications () => GeneratesDeviceOrientationNotifications = false;
		public virtual void PlayInputClick () { }

		public bool CheckSystemVersion (int major, int minor)
		{
			var v = Version.Parse (SystemVersion);
			return v.Major > major || (v.Major == major && v.Minor >= minor);
		}
	}

	public enum UIDeviceBatteryState : long
	{
		Unknown, Unplugged, Charging, Full,
	}
}
