// Stand-in of the iOS SDK: the application delegate; the host calls these as iOS would.
using System;
using Foundation;

namespace UIKit
{
	public class UIApplicationDelegate : UIResponder
	{
		public UIApplicationDelegate () { }
		protected UIApplicationDelegate (NSObjectFlag t) : base (t) { }
		protected internal UIApplicationDelegate (IntPtr handle) : base (handle) { }

		public virtual UIWindow Window { get; set; }

		public virtual bool WillFinishLaunching (UIApplication application, NSDictionary launchOptions) => true;

		/// <summary>By default calls the one-argument FinishedLaunching, as iOS does for a delegate without this one.</summary>
		public virtual bool FinishedLaunching (UIApplication application, NSDictionary launchOptions)
		{
			FinishedLaunching (application);
			return true;
		}

		public virtual void FinishedLaunching (UIApplication application) { }
		public virtual void OnActivated (UIApplication application) { }
		public virtual void OnResignActivation (UIApplication application) { }
		public virtual void DidEnterBackground (UIApplication application) { }
		public virtual void WillEnterForeground (UIApplication application) { }
		public virtual void WillTerminate (UIApplication application) { }
		public virtual void ReceiveMemoryWarning (UIApplication application) { }
		public virtual void ApplicationSignificantTimeChange (UIApplication application) { }

		public virtual bool HandleOpenURL (UIApplication application, NSUrl url) => false;
		public virtual bool OpenUrl (UIApplication application, NSUrl url, string sourceApplication, NSObject annotation) => HandleOpenURL (application, url);
		public virtual bool OpenUrl (UIApplication app, NSUrl url, NSDictionary options) => OpenUrl (app, url, null, null);

		public virtual void RegisteredForRemoteNotifications (UIApplication application, NSData deviceToken) { }
		public virtual void FailedToRegisterForRemoteNotifications (UIApplication application, NSError error) { }
		public virtual void ReceivedRemoteNotification (UIApplication application, NSDictionary userInfo) { }
		public virtual void DidReceiveRemoteNotification (UIApplication application, NSDictionary userInfo, Action<UIBackgroundFetchResult> completionHandler) =>
			ReceivedRemoteNotification (application, userInfo);
		public virtual void ReceivedLocalNotification (UIApplication application, UILocalNotification notification) { }
		public virtual void DidRegisterUserNotificationSettings (UIApplication application, UIUserNotificationSettings notificationSettings) { }
		public virtual void HandleAction (UIApplication application, string actionIdentifier, NSDictionary remoteNotificationInfo, Action completionHandler) => completionHandler?.Invoke ();
		public virtual void HandleAction (UIApplication application, string actionIdentifier, UILocalNotification localNotification, Action completionHandler) => completionHandler?.Invoke ();
		public virtual void PerformFetch (UIApplication application, Action<UIBackgroundFetchResult> completionHandler) => completionHandler?.Invoke (UIBackgroundFetchResult.NoData);

		public virtual UIInterfaceOrientationMask GetSupportedInterfaceOrientations (UIApplication application, UIWindow forWindow) => UIInterfaceOrientationMask.AllButUpsideDown;
		public virtual void WillChangeStatusBarOrientation (UIApplication application, UIInterfaceOrientation newStatusBarOrientation, double duration) { }
		public virtual void DidChangeStatusBarOrientation (UIApplication application, UIInterfaceOrientation oldStatusBarOrientation) { }
	}
}
