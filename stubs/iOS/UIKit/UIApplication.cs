// Stand-in of the iOS SDK: the application and the host. UIApplication.Main makes the shared application and
// the delegate, calls FinishedLaunching, runs the main loop until nothing is queued and no one-shot timer is
// pending, then prints the key window's view tree (the screen as a person would see it), then takes the user's
// input from the console (HostInput) until it ends.
// A device without phone or other apps: only web URLs open. Push registration hands back the device's token.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public class UIApplication : UIResponder
	{
		readonly List<UIWindow> windows = new List<UIWindow> ();
		// The device keeps the scheduled local notifications across the app's launches.
		static readonly List<UILocalNotification> scheduled = new List<UILocalNotification> ();
		readonly List<NSUrl> opened = new List<NSUrl> ();
		readonly Dictionary<nint, Action> backgroundTasks = new Dictionary<nint, Action> ();
		nint nextTask = 1;
		UIWindow keyWindow;

		public UIApplication () { }
		protected UIApplication (NSObjectFlag t) : base (t) { }
		protected internal UIApplication (IntPtr handle) : base (handle) { }

		/// <summary>The shared application; the host sets it, and tests may set it too.</summary>
		public static UIApplication SharedApplication { get; set; }

		/// <summary>How long the host waits, once the main loop is idle, for work queued from other threads.</summary>
		public static TimeSpan IdleWait { get; set; } = TimeSpan.FromSeconds (1);

		public static bool CheckForIllegalCrossThreadCalls = true;
		public static void EnsureUIThread () { }

		public static readonly nint BackgroundTaskInvalid = 0;
		public static double BackgroundFetchIntervalMinimum => 0;
		public static double BackgroundFetchIntervalNever => double.MaxValue;

		public static NSString DidBecomeActiveNotification { get; } = new NSString ("UIApplicationDidBecomeActiveNotification");
		public static NSString WillResignActiveNotification { get; } = new NSString ("UIApplicationWillResignActiveNotification");
		public static NSString DidEnterBackgroundNotification { get; } = new NSString ("UIApplicationDidEnterBackgroundNotification");
		public static NSString WillEnterForegroundNotification { get; } = new NSString ("UIApplicationWillEnterForegroundNotification");
		public static NSString WillTerminateNotification { get; } = new NSString ("UIApplicationWillTerminateNotification");
		public static NSString DidFinishLaunchingNotification { get; } = new NSString ("UIApplicationDidFinishLaunchingNotification");
		public static NSString DidReceiveMemoryWarningNotification { get; } = new NSString ("UIApplicationDidReceiveMemoryWarningNotification");
		public static NSString DidChangeStatusBarOrientationNotification { get; } = new NSString ("UIApplicationDidChangeStatusBarOrientationNotification");
		public static NSString DidChangeStatusBarFrameNotification { get; } = new NSString ("UIApplicationDidChangeStatusBarFrameNotification");
		public static NSString SignificantTimeChangeNotification { get; } = new NSString ("UIApplicationSignificantTimeChangeNotification");
		public static NSString LaunchOptionsUrlKey { get; } = new NSString ("UIApplicationLaunchOptionsURLKey");
		public static NSString LaunchOptionsSourceApplicationKey { get; } = new NSString ("UIApplicationLaunchOptionsSourceApplicationKey");
		public static NSString LaunchOptionsRemoteNotificationKey { get; } = new NSString ("UIApplicationLaunchOptionsRemoteNotificationKey");
		public static NSString LaunchOptionsLocalNotificationKey { get; } = new NSString ("UIApplicationLaunchOptionsLocalNotificationKey");
		public static NSString LaunchOptionsAnnotationKey { get; } = new NSString ("UIApplicationLaunchOptionsAnnotationKey");
		public static NSString LaunchOptionsLocationKey { get; } = new NSString ("UIApplicationLaunchOptionsLocationKey");
		public static NSString OpenSettingsUrlString { get; } = new NSString ("app-settings:");

		public virtual UIApplicationDelegate Delegate { get; set; }
		public virtual UIWindow KeyWindow => keyWindow;
		public virtual UIWindow [] Windows => windows.ToArray ();
		public virtual UIApplicationState ApplicationState { get; internal set; } = UIApplicationState.Inactive;
		public virtual nint ApplicationIconBadgeNumber { get; set; }
		public virtual bool IdleTimerDisabled { get; set; }
		public virtual bool NetworkActivityIndicatorVisible { get; set; }
		public virtual bool ApplicationSupportsShakeToEdit { get; set; } = true;
		public virtual bool IsIgnoringInteractionEvents { get; private set; }
		public virtual double BackgroundTimeRemaining => ApplicationState == UIApplicationState.Background ? 180 : double.MaxValue;

		public virtual bool StatusBarHidden { get; set; }
		public virtual void SetStatusBarHidden (bool hidden, bool animated) => StatusBarHidden = hidden;
		public virtual void SetStatusBarHidden (bool hidden, UIStatusBarAnimation animation) => StatusBarHidden = hidden;
		public virtual UIStatusBarStyle StatusBarStyle { get; set; }
		public virtual void SetStatusBarStyle (UIStatusBarStyle statusBarStyle, bool animated) => StatusBarStyle = statusBarStyle;
		public virtual UIInterfaceOrientation StatusBarOrientation { get; set; } = UIInterfaceOrientation.Portrait;
		public virtual void SetStatusBarOrientation (UIInterfaceOrientation orientation, bool animated) { }
		public virtual CGRect StatusBarFrame => StatusBarHidden ? CGRect.Empty : new CGRect (0, 0, UIScreen.MainScreen.Bounds.Width, 20);

		internal void SetKeyWindow (UIWindow window)
		{
			keyWindow = window;
			AddWindow (window);
		}

		internal void AddWindow (UIWindow window)
		{
			if (!windows.Contains (window))
				windows.Add (window);
		}

		// Other apps: only web pages open (in the browser); the URLs asked for are kept.

		public IReadOnlyList<NSUrl> OpenedUrls => opened;

		public virtual bool CanOpenUrl (NSUrl url) => url != null && (url.Scheme == "http" || url.Scheme == "https");

		public virtual bool OpenUrl (NSUrl url)
		{
			if (url == null)
				return false;
			opened.Add (url);
			return CanOpenUrl (url);
		}

		public virtual void OpenUrl (NSUrl url, NSDictionary options, Action<bool> completion)
		{
			var ok = OpenUrl (url);
			if (completion != null)
				NSRunLoop.Main.Enqueue (() => completion (ok));
		}

		// Background tasks: the expiration handler is kept until the task ends; the app is never suspended here.

		public virtual nint BeginBackgroundTask (Action backgroundTimeExpired) => BeginBackgroundTask (null, backgroundTimeExpired);

		public virtual nint BeginBackgroundTask (string taskName, Action expirationHandler)
		{
			var id = nextTask++;
			backgroundTasks [id] = expirationHandler;
			return id;
		}

		public virtual void EndBackgroundTask (nint taskId) => backgroundTasks.Remove (taskId);

		public virtual void SetMinimumBackgroundFetchInterval (double minimumBackgroundFetchInterval) { }
		public virtual void BeginReceivingRemoteControlEvents () { }
		public virtual void EndReceivingRemoteControlEvents () { }
		public virtual void BeginIgnoringInteractionEvents () => IsIgnoringInteractionEvents = true;
		public virtual void EndIgnoringInteractionEvents () => IsIgnoringInteractionEvents = false;
		public virtual void SendEvent (UIEvent uievent) { }
		public virtual bool SendAction (ObjCRuntime.Selector action, NSObject target, NSObject sender, UIEvent forEvent) => false;

		// Notifications: push registration hands the device's token (DeviceToken) to the delegate.

		public virtual bool IsRegisteredForRemoteNotifications => registeredForRemoteNotifications;
		public virtual UIRemoteNotificationType EnabledRemoteNotificationTypes => UIRemoteNotificationType.None;
		public virtual UIUserNotificationSettings CurrentUserNotificationSettings { get; private set; }

		public virtual void RegisterForRemoteNotifications ()
		{
			registeredForRemoteNotifications = true;
			NSRunLoop.Main.Enqueue (() => Delegate?.RegisteredForRemoteNotifications (this, NSData.FromArray (DeviceToken)));
		}

		public virtual void RegisterForRemoteNotificationTypes (UIRemoteNotificationType types) => RegisterForRemoteNotifications ();
		public virtual void UnregisterForRemoteNotifications () => registeredForRemoteNotifications = false;

		/// <summary>Keeps the settings and tells the delegate on the main loop, as iOS does once the user has answered.</summary>
		public virtual void RegisterUserNotificationSettings (UIUserNotificationSettings notificationSettings)
		{
			CurrentUserNotificationSettings = notificationSettings;
			NSRunLoop.Main.Enqueue (() => Delegate?.DidRegisterUserNotificationSettings (this, notificationSettings));
		}

		public virtual UILocalNotification [] ScheduledLocalNotifications {
			get => scheduled.ToArray ();
			set {
				scheduled.Clear ();
				if (value != null)
					scheduled.AddRange (value);
			}
		}

		public virtual void ScheduleLocalNotification (UILocalNotification notification)
		{
			if (notification != null)
				scheduled.Add (notification);
		}

		/// <summary>An app in the foreground gets the notification through its delegate, on the main loop.</summary>
		public virtual void PresentLocalNotificationNow (UILocalNotification notification)
		{
			if (notification != null)
				NSRunLoop.Main.Enqueue (() => Delegate?.ReceivedLocalNotification (this, notification));
		}

		public virtual void CancelLocalNotification (UILocalNotification notification) => scheduled.Remove (notification);
		public virtual void CancelAllLocalNotifications () => scheduled.Clear ();

		// The host

		public static void Main (string [] args) => Main (args, (Type) null, null);

		public static void Main (string [] args, string principalClassName, string delegateClassName) =>
			Main (args, FindType (principalClassName), FindType (delegateClassName));

		static Type FindType (string name)
		{
			if (string.IsNullOrEmpty (name))
				return null;
			return AppDomain.CurrentDomain.GetAssemblies ()
				.SelectMany (a => {
					try {
						return a.GetTypes ();
					} catch (System.Reflection.ReflectionTypeLoadException e) {
						return e.Types.Where (t => t != null).ToArray ();
					}
				})
				.FirstOrDefault (t => t.FullName == name || t.Name == name
					|| t.GetCustomAttributes (typeof (RegisterAttribute), false).OfType<RegisterAttribute> ().Any (r => r.Name == name));
		}

		/// <summary>The host: starts the application, runs the main loop until it is done, lays the key window out
		/// and prints its view tree to the console; then takes a user's input from the console (HostInput).</summary>
		public static void Main (string [] args, Type principalClass, Type delegateClass)
		{
			Start (principalClass, delegateClass);
			RunUntilDone ();
			Console.Write (DescribeScreen ());
			// While the user's input runs, the main thread has UIKit's synchronization context.
			var previous = System.Threading.SynchronizationContext.Current;
			System.Threading.SynchronizationContext.SetSynchronizationContext (new UIKitSynchronizationContext ());
			try {
				HostInput.Run (Console.In);
			} finally {
				System.Threading.SynchronizationContext.SetSynchronizationContext (previous);
			}
		}

		/// <summary>Makes the shared application (of the principal class when it is an application class) and the
		/// delegate, then calls FinishedLaunching and OnActivated. Returns the delegate.</summary>
		public static UIApplicationDelegate Start (Type principalClass, Type delegateClass, NSDictionary launchOptions = null)
		{
			launchOptions = launchOptions ?? HostLaunchOptions ();
			NSThread.MarkMain ();
			if (delegateClass == null && principalClass != null && typeof (UIApplicationDelegate).IsAssignableFrom (principalClass))
				delegateClass = principalClass;
			var app = principalClass != null && typeof (UIApplication).IsAssignableFrom (principalClass)
				? (UIApplication) Activator.CreateInstance (principalClass, true)
				: new UIApplication ();
			SharedApplication = app;
			var del = delegateClass == null ? null : (UIApplicationDelegate) Activator.CreateInstance (delegateClass, true);
			return Launch (app, del, launchOptions);
		}

		/// <summary>Launches the delegate in the given application (which becomes the shared one).</summary>
		public static UIApplicationDelegate Launch (UIApplication app, UIApplicationDelegate del, NSDictionary launchOptions = null)
		{
			NSThread.MarkMain ();
			SharedApplication = app;
			app.Delegate = del;
			if (del != null) {
				del.WillFinishLaunching (app, launchOptions);
				del.FinishedLaunching (app, launchOptions);
			}
			NSNotificationCenter.DefaultCenter.PostNotificationName (DidFinishLaunchingNotification, app);
			app.ApplicationState = UIApplicationState.Active;
			del?.OnActivated (app);
			NSNotificationCenter.DefaultCenter.PostNotificationName (DidBecomeActiveNotification, app);
			return del;
		}

		/// <summary>Runs the main loop until nothing is queued and no one-shot timer is pending (waiting IdleWait for
		/// work from other threads), then runs the layout pass on every window.</summary>
		public static void RunUntilDone ()
		{
			NSRunLoop.Main.RunUntilDone (IdleWait);
			var app = SharedApplication;
			if (app == null)
				return;
			foreach (var w in app.Windows)
				w.LayoutWindow ();
			NSRunLoop.Main.RunUntilIdle ();
		}

		/// <summary>The key window's view tree, as the host prints it (empty without a key window).</summary>
		public static string DescribeScreen () => SharedApplication?.KeyWindow?.DescribeScreen () ?? "";

		bool registeredForRemoteNotifications;

		/// <summary>The push token of this device (32 bytes, the same on every launch), as the push service would give it.</summary>
		public static byte [] DeviceToken { get; } = System.Security.Cryptography.SHA256.Create ().ComputeHash (System.Text.Encoding.UTF8.GetBytes (UIDevice.CurrentDevice.IdentifierForVendor.AsString ()));

		/// <summary>The launch options of an app opened from a push message: the setting PELVEDOR_LAUNCH_PUSH holds its
		/// payload (JSON); null without it.</summary>
		static NSDictionary HostLaunchOptions ()
		{
			var payload = System.Environment.GetEnvironmentVariable ("PELVEDOR_LAUNCH_PUSH");
			if (string.IsNullOrWhiteSpace (payload))
				return null;
			return NSDictionary.FromObjectAndKey (HostJson.Parse (payload), LaunchOptionsRemoteNotificationKey);
		}

		/// <summary>The host's `push JSON`: a push message with that payload arrives and the delegate gets it.</summary>
		internal static string HostPush (string json)
		{
			NSDictionary payload;
			try {
				payload = HostJson.Parse (json) as NSDictionary;
			} catch (FormatException) {
				payload = null;
			}
			var app = SharedApplication;
			if (payload == null)
				return "push JSON (an object, e.g. push {\"data\":{\"alert\":\"Hello\",\"contentId\":\"1\"}})";
			if (app == null || !app.registeredForRemoteNotifications)
				return "The app is not registered for push messages.";
			app.Delegate?.ReceivedRemoteNotification (app, payload);
			return null;
		}

		/// <summary>The host's `local ID`: the scheduled local notification whose user info holds ID (or whose text
		/// is ID) fires and leaves the schedule.</summary>
		internal static string HostLocal (string id)
		{
			var app = SharedApplication;
			var notification = app == null ? null : scheduled.FirstOrDefault (n => n.AlertBody == id
				|| (n.UserInfo != null && n.UserInfo.Values.Any (v => v?.ToString () == id)));
			if (notification == null)
				return "No local notification " + id + " is scheduled.";
			scheduled.Remove (notification);
			app.Delegate?.ReceivedLocalNotification (app, notification);
			return null;
		}

		/// <summary>The host's `background`: the user leaves the app (home button).</summary>
		internal static string HostBackground ()
		{
			var app = SharedApplication;
			if (app == null || app.ApplicationState == UIApplicationState.Background)
				return "The app is not in front.";
			app.Delegate?.OnResignActivation (app);
			NSNotificationCenter.DefaultCenter.PostNotificationName (WillResignActiveNotification, app);
			app.ApplicationState = UIApplicationState.Background;
			app.Delegate?.DidEnterBackground (app);
			NSNotificationCenter.DefaultCenter.PostNotificationName (DidEnterBackgroundNotification, app);
			return null;
		}

		/// <summary>The host's `foreground`: the user opens the app again.</summary>
		internal static string HostForeground ()
		{
			var app = SharedApplication;
			if (app == null || app.ApplicationState != UIApplicationState.Background)
				return "The app is not in the background.";
			app.Delegate?.WillEnterForeground (app);
			NSNotificationCenter.DefaultCenter.PostNotificationName (WillEnterForegroundNotification, app);
			app.ApplicationState = UIApplicationState.Active;
			app.Delegate?.OnActivated (app);
			NSNotificationCenter.DefaultCenter.PostNotificationName (DidBecomeActiveNotification, app);
			return null;
		}
	}
}
