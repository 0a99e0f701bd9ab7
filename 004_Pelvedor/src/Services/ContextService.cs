using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Pelvedor.Services
{
	/// <summary>
	/// The running context of the application services: where the installation lives, which
	/// application is in front, the server urls the last deployment gave, and the registered
	/// platform services. One context exists per process (Context).
	/// </summary>
	internal class ContextService
	{
		static readonly ContextService context = new ContextService();

		/// <summary>
		/// The context of this process.
		/// </summary>
		internal static ContextService Context
		{
			get { return context; }
		}

		readonly Dictionary<string, object> dataBaseObjects = new Dictionary<string, object>();
		string installationPath;

		ContextService()
		{
		}

		/// <summary>
		/// Registers the platform specific implementation of a service.
		/// </summary>
		internal static void RegisterService<TService>(TService service)
		{
			AppData.Instance.RegisterInstance(service, null);
		}

		/// <summary>
		/// The platform specific implementation registered for TService.
		/// </summary>
		internal TService GetRegisteredObject<TService>()
		{
			return IoC.ServiceLocator.Get<TService>();
		}

		/// <summary>
		/// Returns the object shared under the given name, made on first request. Services lock on it
		/// to serialize their work on the same data.
		/// </summary>
		internal object GetDataBaseObject(string name)
		{
			lock (dataBaseObjects)
			{
				object value;
				if (!dataBaseObjects.TryGetValue(name, out value))
					dataBaseObjects[name] = value = new object();
				return value;
			}
		}

		internal IApplicationService ApplicationService
		{
			get { return GetRegisteredObject<IApplicationService>(); }
		}

		internal IApplicationSettingsService Settings
		{
			get { return GetRegisteredObject<IApplicationSettingsService>(); }
		}

		internal IApplicationUpdateService ApplicationUpdateService
		{
			get { return GetRegisteredObject<IApplicationUpdateService>(); }
		}

		/// <summary>
		/// The folder that holds the installed applications, the runtime folder in the current
		/// directory that a runtime download fills; ends in a path separator.
		/// </summary>
		internal string InstallationPath
		{
			get
			{
				if (installationPath == null)
					installationPath = Path.Combine(System.Environment.CurrentDirectory, "runtime") + Path.DirectorySeparatorChar;
				return installationPath;
			}
			set { installationPath = value; }
		}

		internal string ApplicationsFilePath
		{
			get { return InstallationPath + "applications.xml"; }
		}

		internal string ResourcePath
		{
			get { return InstallationPath + "Resources" + Path.DirectorySeparatorChar; }
		}

		internal string ObjectPath
		{
			get { return InstallationPath + "Objects" + Path.DirectorySeparatorChar; }
		}

		internal string PersonalizationFolder
		{
			get { return InstallationPath + "Personalization" + Path.DirectorySeparatorChar; }
		}

		/// <summary>
		/// The folder of the user's own files of the application in front.
		/// </summary>
		internal string CurrentApplicationUserFolder
		{
			get { return Path.Combine(PersonalizationFolder, DrawingNumber ?? ""); }
		}

		/// <summary>
		/// The drawing number of the application in front; empty when none is.
		/// </summary>
		internal string DrawingNumber { get; set; } = "";

		/// <summary>
		/// A drawing number that replaces the one the build carries.
		/// </summary>
		internal string DrawingNumberOverride { get; set; }

		/// <summary>
		/// The drawing number this build identifies itself with.
		/// </summary>
		internal string ApplicationIdentification { get; set; } = "";

		/// <summary>
		/// The client code of this platform.
		/// </summary>
		internal string ClientIdentification { get; set; } = "";

		ClientPhoneRegisteredStatus? clientPhoneRegisteredStatus;

		/// <summary>
		/// Until set, a device counts as registered when applications are installed on it, since
		/// the CMS delivers them to registered devices only.
		/// </summary>
		internal ClientPhoneRegisteredStatus ClientPhoneRegisteredStatus
		{
			get { return clientPhoneRegisteredStatus ?? (File.Exists(ApplicationsFilePath) ? ClientPhoneRegisteredStatus.REGISTERED : ClientPhoneRegisteredStatus.NONE); }
			set { clientPhoneRegisteredStatus = value; }
		}

		internal PelvedorLevels PelvedorLevel { get; set; }

		/// <summary>
		/// The key that secures the stored data; null until SecureEnvironment ran.
		/// </summary>
		internal string SecurityKey { get; private set; }

		/// <summary>
		/// Makes the key that secures the stored data of this installation.
		/// </summary>
		internal void SecureEnvironment()
		{
			SecurityKey = Guid.NewGuid().ToString("N");
		}

		string applicationUsageUrl, imageUrl, updateUrl;

		/// <summary>
		/// The usage, image and update servers: the portal until a deployment names its own.
		/// </summary>
		internal string ApplicationUsageUrl { get { return applicationUsageUrl ?? LaunchHelper.PortalUrl; } set { applicationUsageUrl = value; } }

		internal string ImageUrl { get { return imageUrl ?? LaunchHelper.PortalUrl; } set { imageUrl = value; } }

		internal string UpdateUrl { get { return updateUrl ?? LaunchHelper.PortalUrl; } set { updateUrl = value; } }

		internal bool UseAMPushNotifications { get; set; }

		internal bool AnalyticsEnabled { get; set; }

		internal bool SaveDeviceInformation { get; set; }

		internal bool AppPelveDorRequestCancellation { get; set; }

		/// <summary>
		/// The library version the deployed applications need.
		/// </summary>
		internal string LibraryCompatibilityVersion { get; private set; }

		internal void SetLibraryCompatibilityVersion(string version)
		{
			LibraryCompatibilityVersion = version;
		}

		/// <summary>
		/// Called with the landing image when the application in front is removed.
		/// </summary>
		internal Action<string> OnApplicationLanding { get; set; }

		/// <summary>
		/// Called when the device must register with the CMS before applications load.
		/// </summary>
		internal Action OnCmsNeedsRegistration { get; set; } = () => { };

		/// <summary>
		/// Called with the drawing number of an application whose update finished.
		/// </summary>
		internal Action<string> OnUpdateFinished { get; set; }

		/// <summary>
		/// Raised with each signal the app fires, such as going to the background.
		/// </summary>
		internal event Action<Signals> CustomSignal;

		internal void FireCustomSignal(Signals signal)
		{
			var handler = CustomSignal;
			if (handler != null)
				handler(signal);
		}

		/// <summary>
		/// The installed application in front: the one with the current drawing number, else the
		/// first installed one that is not deleted; null when none is installed.
		/// </summary>
		internal ApplicationInfo GetApplicationOrNull()
		{
			var service = ApplicationService;
			if (service == null || service.InstalledApplications.Count == 0)
				return null;
			ApplicationInfo app;
			if (!string.IsNullOrEmpty(DrawingNumber) && service.InstalledApplications.TryGetValue(DrawingNumber, out app) && !app.IsDeleted)
				return app;
			return service.InstalledApplications.Values.FirstOrDefault(a => !a.IsDeleted);
		}

		/// <summary>
		/// The user of the application in front; null when no application is.
		/// </summary>
		internal DataModel.ApplicationUser GetCurrentUser()
		{
			var app = GetApplicationOrNull();
			return app == null ? null : app.ApplicationUserInstance;
		}

		/// <summary>
		/// The folder for cached data of the installation.
		/// </summary>
		internal string CacheLocation
		{
			get { return InstallationPath + "Cache" + Path.DirectorySeparatorChar; }
		}

		internal double UserLatitude { get; private set; }

		internal double UserLongitude { get; private set; }

		/// <summary>
		/// Keeps the user's last known location, sent along for push messages.
		/// </summary>
		internal void SetUserLocation(double latitude, double longitude)
		{
			UserLatitude = latitude;
			UserLongitude = longitude;
		}

		/// <summary>
		/// The push token of this device; null until the device registered for push messages.
		/// </summary>
		internal string CustomDeviceId { get; private set; }

		internal void SetCustomDeviceId(string deviceId)
		{
			CustomDeviceId = deviceId;
		}

		/// <summary>
		/// The name of the backend instance the app talks to.
		/// </summary>
		internal string GetCurrentInstanceName()
		{
			return PelvedorLevel.ToString();
		}

		/// <summary>
		/// The controller the user sees: from the key window's root through what is presented and
		/// the top of a navigation; null before a window is shown.
		/// </summary>
		internal UIKit.UIViewController GetTopController()
		{
			var top = UIKit.UIApplication.SharedApplication?.KeyWindow?.RootViewController;
			while (top != null)
			{
				if (top.PresentedViewController != null)
					top = top.PresentedViewController;
				else if (top is UIKit.UINavigationController navigation && navigation.TopViewController != null)
					top = navigation.TopViewController;
				else
					break;
			}
			return top;
		}

		/// <summary>
		/// The screen of the item's widget; null when the item has none.
		/// </summary>
		internal UIKit.UIViewController GetViewController(ApplicationItem applicationItem)
		{
			return applicationItem == null ? null : applicationItem.LoadViewController(ApplicationContext.Navigation);
		}

		/// <summary>
		/// The app's text for the id, in the app's language; the id itself when it has none.
		/// </summary>
		internal RuleComponent RuleComponent { get { return new RuleComponent(this); } }

		/// <summary>
		/// The running application (an empty one before it is loaded).
		/// </summary>
		internal ApplicationInfo Application { get { return GetApplicationOrNull() ?? ApplicationInfo.Empty; } }

		internal string CreateTextRule(string id)
		{
			return IOS.LocalizedStrings.BT(id);
		}

		/// <summary>
		/// The texts the runtime shows the user, by id.
		/// </summary>
		internal IOS.LocalizedStrings SharedStrings
		{
			get { return IOS.LocalizedStrings.Instance; }
		}

		/// <summary>
		/// A plain button titled with the text of the id.
		/// </summary>
		internal UIKit.UIButton CreateButton(IOS.LocalizedStrings strings, string id)
		{
			var button = new UIKit.UIButton(UIKit.UIButtonType.Custom);
			button.SetTitle(strings.GetString(id), UIKit.UIControlState.Normal);
			button.SetTitleColor(UIKit.UIColor.Black, UIKit.UIControlState.Normal);
			return button;
		}

		/// <summary>
		/// How the app's screens are shown.
		/// </summary>
		internal DisplaySettings DisplaySettings { get; } = new DisplaySettings();

		/// <summary>
		/// The signed-in user of the application in front; null when no one is signed in.
		/// </summary>
		internal DataModel.ApplicationUser ApplicationUser
		{
			get
			{
				var user = GetCurrentUser();
				return user == null || string.IsNullOrEmpty(user.Token) ? null : user;
			}
		}

		internal string ApplicationUserFullName()
		{
			return ApplicationUser?.FullName;
		}

		internal string ApplicationUserEmail()
		{
			return ApplicationUser?.EmailAddress;
		}

		internal string ApplicationUserPhone()
		{
			return ApplicationUser?.PhoneNumber;
		}

		/// <summary>
		/// The split screen of a tablet; null on a phone.
		/// </summary>
		internal AMSplitViewController SplitController { get; set; }

		/// <summary>
		/// Raised when a form of the app has been sent.
		/// </summary>
		internal event Action OnSend;

		/// <summary>
		/// Adds the entry to the device's calendar through the calendar service.
		/// </summary>
		internal void CreateCalendarEntry(CalendarEntryCreateOptions options)
		{
			var record = new PropertyBag();
			record["TITLE"] = options.Title;
			record["DESCRIPTION"] = options.Description;
			record["STARTDATE"] = options.StartDateTime.ToString("o");
			record["ENDDATE"] = options.EndDateTime.ToString("o");
			record["LOCATION"] = options.Location;
			IoC.ServiceLocator.Get<ICalendarService>().Add(record);
		}
	}
}
