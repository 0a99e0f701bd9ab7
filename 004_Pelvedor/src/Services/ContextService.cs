using System;
using System.Collections.Generic;
using System.IO;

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
			AppData.Instance.Register(service);
		}

		/// <summary>
		/// The platform specific implementation registered for TService.
		/// </summary>
		internal TService GetRegisteredObject<TService>()
		{
			return AppData.Instance.Resolve<TService>(true);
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

		internal IApplicationUpdateService ApplicationUpdateService
		{
			get { return GetRegisteredObject<IApplicationUpdateService>(); }
		}

		/// <summary>
		/// The folder that holds the installed applications; ends in a path separator.
		/// </summary>
		internal string InstallationPath
		{
			get
			{
				if (installationPath == null)
					installationPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "Applications") + Path.DirectorySeparatorChar;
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

		internal ClientPhoneRegisteredStatus ClientPhoneRegisteredStatus { get; set; }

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

		internal string ApplicationUsageUrl { get; set; }

		internal string ImageUrl { get; set; }

		internal string UpdateUrl { get; set; }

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
	}
}
