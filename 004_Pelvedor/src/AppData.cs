using System;
using System.Net;
using Pelvedor.IoC;
using Pelvedor.Services;

namespace Pelvedor
{
	/// <summary>
	/// Holds a reference to application information for layout changes etc.
	/// </summary>
	internal static partial class AppData
	{
		internal static readonly long BootTime = System.Environment.TickCount;
		internal const int MaxAppAge = 20160;

		internal static string Url;
		internal static string OAuthUrl;

		/// <summary>
		/// The services of the runtime; AppData.Services reads them from here.
		/// </summary>
		internal static readonly ServiceLocator Instance = ServiceLocator.Default;

		/// <summary>
		/// The configuration database of a simulated session (the designer); null on a device,
		/// where each user has a live database instead.
		/// </summary>
		internal static LiveDb Sandbox { get; set; }

		internal const string APP_INFO_WIDGET_NAME = "AppInfo";  // The widget name for Version info
		internal const string PELVEDOR_OWN = "1000AA"; // the drawing number for pelvedor's apps own on AppStore
		internal const string PELVEDOR_PREVIEW = "1000AB"; // the drawing number for pelvedor's apps own on TestFlight/SXDistribute

		internal static string DrawingNumber { get; set; }

		public static string Branding {
			get { return DrawingNumber ?? (DrawingNumber = "1000AA"); }
		}

		private static IApplicationService applicationService;
		private static ICMSDataService cmsDataService;
		private static bool landscape;
		private static bool appExpired;
		private static LayoutTemplate currentTemplate;
		private static MitaDexManager mitaDex;

		private static AMEnvironment environment; // static so it's kept when the app is restarted.
		private static AMEnvironment? buildServerEnvironment;

		private static double? latitude;

		private static double? longitude;

		private static bool isTablet;

		private static AMDeviceSimulation _deviceSimulation;

		private static bool currentItemIsLocked;
		private static bool inLiveviewSession;
		private static bool storeUpdateRequired;

		private static string[] NoImages;

		private static string deep; // the deep link the app was opened with

		/// <summary>
		/// The options of the gallery shown, and of the gallery inside the content shown.
		/// </summary>
		internal static PropertyBag CurrentGalleryOptions { get; set; }
		internal static PropertyBag ContentCurrentGalleryOptions { get; set; }

		/// <summary>
		/// Whether the user changed data that is not saved yet.
		/// </summary>
		internal static bool MarkAsChanged { get; set; }

		/// <summary>
		/// Whether the current template is being run again.
		/// </summary>
		internal static bool TemplateIsRerunning { get; set; }

		static AppData ()
		{
#if BUILD_SERVER_DEBUG
			buildServerEnvironment = AMEnvironment.Debug;
#elif BUILD_SERVER_STAGE
			buildServerEnvironment = AMEnvironment.Stage;
#elif BUILD_SERVER_RELEASE
			buildServerEnvironment = AMEnvironment.Release;
#endif
		}

		internal static bool CurrentItemIsLocked {
			set { currentItemIsLocked = value; }
		}

		internal static ApplicationItem CurrentItem {
			set { Services.IApplicationService.CurrentItem = value; }
		}

		internal static CMSListContent CurrentCMSListItem {
			set { Services.ICmsDataService.SetCurrentCMSListContentItem(value); }
		}

		internal static LayoutTemplate CurrentTemplate {
			set { currentTemplate = value; }
		}

		internal static MitaDexManager MitaDex {
			set { mitaDex = value; }
		}

		internal static AMEnvironment Environment {
			set { environment = value; }
		}

		internal static AMEnvironment? BuildServerEnvironment {
			get { return buildServerEnvironment; }
		}

		internal static double? Latitude {
			set { latitude = value; }
		}

		internal static double? Longitude {
			set { longitude = value; }
		}

		internal static bool IsTablet {
			set {
				isTablet = IsTabletDevice(_deviceSimulation);
			}
		}

		private static bool IsTabletDevice(AMDeviceSimulation deviceSimulation)
		{
			return deviceSimulation != AMDeviceSimulation.None || UIKit.UIDevice.CurrentDevice.UserInterfaceIdiom == UIKit.UIUserInterfaceIdiom.Pad;
		}

		internal static void UpdateTabletMode(bool designerIsOpen)
		{
			IsTablet = designerIsOpen;
		}

		internal static AMDeviceSimulation DeviceSimulation {
			set {
				_deviceSimulation = value;
				isTablet = IsTabletDevice(_deviceSimulation);
			}
		}

		internal static bool IsTabletSmallFormFactor {
			get {
				return _deviceSimulation == AMDeviceSimulation.SW728 || _deviceSimulation == AMDeviceSimulation.SH728 ||
					   _deviceSimulation == AMDeviceSimulation.SW1024 || _deviceSimulation == AMDeviceSimulation.SH1024;
			}
		}

		internal static bool CanStretchIcons {
			get {
				return _deviceSimulation == AMDeviceSimulation.W1024 || _deviceSimulation == AMDeviceSimulation.X1024 || _deviceSimulation == AMDeviceSimulation.SW1024;
			}
		}

		internal static bool IsLandscapeOrientation {
			set {
				if (landscape != value) {
					HideLayout ();
					if (value) {
						landscape = true;
						ScreenGeometry.IsLandscape = true;
					} else {
						landscape = false;
						ScreenGeometry.IsLandscape = false;
					}
					OnOrientationChanged ();
				}
			}
		}

		/// <summary>
		/// Hides the current template while the orientation changes.
		/// </summary>
		private static void HideLayout ()
		{
			if (currentTemplate != null)
				currentTemplate.ShowLayout = false;
		}

		/// <summary>
		/// Lays the current template out for the new orientation and shows it again.
		/// </summary>
		private static void OnOrientationChanged ()
		{
			if (currentTemplate != null) {
				currentTemplate.SetNeedsLayout ();
				currentTemplate.ShowLayout = true;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is core.
		/// If it is a proper app, you should use IsHosted instead.
		/// </summary>
		/// <value><c>true</c> if this instance is core; otherwise, <c>false</c>.</value>
		internal static bool IsCore {
			get { return DrawingNumber == "1000AA" || DrawingNumber == "1000AB"; }
		}

		public static bool IsSalesForce { get; }

		/// <summary>
		/// Gets a value indicating whether this instance can switch enviroment (from debug / stage / release).
		/// Is only enabled in the development builds.
		/// </summary>
		/// <value><c>true</c> if this instance can switch; otherwise, <c>false</c>.</value>
		public static bool CanSwitchEnviroment {
			get { return environment == AMEnvironment.Debug; }
		}

		public static bool IsPreviewer { get; }
		public static bool RunningInEmulator { get; }

		public static bool IsScreenshotter { get; }

		public static bool HasBackButtonToDesigner { get; }

		/// <summary>
		/// This is used for the Previewer, the App Store and other build that don't reside in Core.
		/// </summary>
		/// <value><c>true</c> if this instance is hosted; otherwise, <c>false</c>.</value>
		public static bool IsHosted {
			get { return DrawingNumber != null && !IsCore; }
		}

		/// <summary>
		/// Sets a value indicating whether this instance is in live view session or not.
		/// If true it does not fetch the ASU from backend.
		/// </summary>
		public static bool InLiveviewSession {
			set { inLiveviewSession = value; }
		}

		/// <summary>
		/// Whether the app is expired or not.
		/// </summary>
		public static bool IsAppExpired {
			set { appExpired = value; }
		}

		/// <summary>
		///  Whether an store update is required the application or not.
		/// </summary>
		public static bool IsStoreUpdateRequired {
			set { storeUpdateRequired = value; }
		}
		
		internal static void ClearInstance()
		{
			lock (Hardware.HardwareData) // prevent the ClockThread from getting into this routine, while we modify it
			{
				LayoutTemplateNodeData.ClearAllRegsisteredNodes();
				ScreenGeometry.FontScaleFactorCache.Clear();
				ScreenGeometry.TemplateDesiredWidthCache.Clear();
				ScreenGeometry.TemplateDesiredHeightCache.Clear();
				ScreenGeometry.EmbeddedVideoCanPausedCache.Clear();
				ScreenGeometry.IsRenderingImplementationSupported = null;
				ScreenGeometry.NoFBoxForATTInMaxElements = null;
				ScreenGeometry.NoFBoxForFh7 = null;
				ScreenGeometry.UseFolderHack = null;
				applicationService = null;
				cmsDataService = null;
				currentTemplate = null;
				environment = AMEnvironment.Debug;
				CurrentItem = null;
				CurrentCMSListItem = null;
				DeviceSimulation = AMDeviceSimulation.None;
				isTablet = false;
				CurrentGalleryOptions = null;
				ContentCurrentGalleryOptions = null;
				deep = null;
				mitaDex = null;
				BsonTemplateSupport.ClearInstance();
				SuperPinSession.InPincodeSession = false;
				ProviderManager.ClearInstance();
				if (Services.IMessageService is MessageServiceMock) {
					((MessageServiceMock)Services.IMessageService).ClearCache();
				}
				MarkAsChanged = false;
				TemplateIsRerunning = false;

				var nodeInstanceDataService = ServiceLocator.Get<INodeInstanceDataService>();
				nodeInstanceDataService?.ClearInstance ();

				// Globals:
				AppViewControllerBase.ClearInstance();
				EventTemplateController.ClearInstance();
				LayoutTemplateNodeData.ClearInstance();
				DataProvider.ResetSingleton();
				HardwareData.ClearInstance();
				RelativeDataWrapper.ClearInstance();
				ScreenGeometry.ClearGlobalInstance ();
				XElementExtensions.ClearInstance();
				AmTimeZone.ClearInstance();

				Instance.RemoveInstance(typeof(IInputState));
				Instance.RemoveInstance(typeof(IHudService));
				Instance.RemoveInstance(typeof(IApplicationService));
				Instance.RemoveInstance(typeof(IApplicationUserAccountService));
				Instance.RemoveInstance(typeof(ICMSDataService));
				Instance.RemoveInstance(typeof(IExternalCMSDataService));
				Instance.RemoveInstance(typeof(IApplicationService));
				Instance.RemoveInstance(typeof(IPelvedorService));
				Instance.RemoveInstance(typeof(IApplicationUserAccountService));
				Instance.RemoveInstance(typeof(ICMSDataService));
				Instance.RemoveInstance(typeof(IApplicationUserAccountService));
				Instance.RemoveInstance(typeof(IUsersManager));
				Instance.RemoveInstance(typeof(IUsersManagerInternal));
				Instance.RemoveInstance(typeof(IInputState));
				Instance.RemoveInstance(typeof(IExternalCMSDataService));
				Instance.RemoveInstance(typeof(IMixedRequestService));

				Services.RegisterServices ();
				
				CacheRegistry.Clear ();
				AppViewController.ClearInstance();
				ScreenshotService.IsAppCachePreparing = false;
				ScreenshotService.IsAppCachePrepared = false;
				InLiveviewSession = false;
				TheApp.ClearInstance();
			}
		}

		internal static class Services
		{
			internal static IUIService IUIService {
				get { return ServiceLocator.Get<IUIService>(); }
			}

			internal static IApplicationService IApplicationService {
				get { return ServiceLocator.Get<IApplicationService>(); }
			}

			internal static IPelvedorService IPelvedorService {
				get { return ServiceLocator.Get<IPelvedorService>(); }
			}

			internal static IPelvedorUsageService IPelvedorUsageService {
				get { return ServiceLocator.Get<IPelvedorUsageService>(); }
			}

			internal static IApplicationUserAccountService IApplicationUserAccountService {
				get { return ServiceLocator.Get<IApplicationUserAccountService>(); }
			}

			internal static IApplicationSettingsService IApplicationSettingsService {
				get { return ServiceLocator.Get<IApplicationSettingsService>(); }
			}

			internal static ICMSDataService ICmsDataService {
				get { return ServiceLocator.Get<ICMSDataService>(); }
			}

			internal static INotificationService INotificationService {
				get { return ServiceLocator.Get<INotificationService>(); }
			}

			internal static IUserLocationService IUserLocationService {
				get { return ServiceLocator.Get<IUserLocationService>(); }
			}

			internal static IValidationService IValidationService {
				get { return ServiceLocator.Get<IValidationService>(); }
			}

			internal static IWebWorkerService IWebWorkerService {
				get { return ServiceLocator.Get<IWebWorkerService>(); }
			}

			internal static IExternalCMSDataService IExternalCMSDataService {
				get { return ServiceLocator.Get<IExternalCMSDataService>(); }
			}

			internal static IShareService IShareService {
				get { return ServiceLocator.Get<IShareService>();  }
			}

			internal static IDispatcherService IDispatcherService
			{
				get { return ServiceLocator.Get<IDispatcherService>(); }
			}

			internal static INewsletterService INewsletterService {
				get { return ServiceLocator.Get<INewsletterService>(); }
			}

			internal static IMessageService IMessageService {
				get { return ServiceLocator.Get<IMessageService>(); }
			}

			internal static IInternalNotificationService IInternalNotificationService {
				get { return ServiceLocator.Get<IInternalNotificationService>(); }
			}

			internal static IAudioService IAudioService {
				get { return ServiceLocator.Get<IAudioService>(); }
			}

			static Services() {
				RegisterServices ();
			}

			internal static void RegisterServices() {
				EnsureServiceRegistration(out uiService);
				EnsureServiceRegistration(out applicationService);
				EnsureServiceRegistration(out pelvedorService);
				EnsureServiceRegistration(out pelvedorUsageService);
				EnsureServiceRegistration(out applicationUserAccountService);
				EnsureServiceRegistration(out cmsDataService);
				EnsureServiceRegistration(out notificationService);
				EnsureServiceRegistration(out userLocationService);
				EnsureServiceRegistration(out validationService);
				EnsureServiceRegistration(out webWorkerService);
				EnsureServiceRegistration(out externalCmsDataService);
				EnsureServiceRegistration(out shareService);
				EnsureServiceRegistration(out dispatcherService);
				EnsureServiceRegistration(out newsletterService);
				EnsureServiceRegistration(out messageService);
				EnsureServiceRegistration(out internalNotificationService);
				EnsureServiceRegistration(out audioService);
			}

			private static void EnsureServiceRegistration<TService>(out Lazy<TService> lazyServiceResolver) {
				if (Instance.IsRegistered(typeof(TService))) {
					lazyServiceResolver = new Lazy<TService>(ServiceLocator.Get<TService>);
				} else {
					lazyServiceResolver = null;
				}
			}

			private static Lazy<IApplicationUpdateService> applicationUpdateService;
			private static Lazy<IApplicationDeploymentService> applicationDeploymentService;
			private static Lazy<IApplicationService> applicationService;
			private static Lazy<IPelvedorService> pelvedorService;
			private static Lazy<IPelvedorUsageService> pelvedorUsageService;
			private static Lazy<IApplicationUserAccountService> applicationUserAccountService;
			private static Lazy<ICMSDataService> cmsDataService;
			private static Lazy<IExternalCMSDataService> externalCmsDataService;
			private static Lazy<INotificationService> notificationService;
			private static Lazy<IUIService> uiService;
			private static Lazy<IUserLocationService> userLocationService;
			private static Lazy<IValidationService> validationService;
			private static Lazy<IWebWorkerService> webWorkerService;
			private static Lazy<IShareService> shareService;
			private static Lazy<IDispatcherService> dispatcherService;
			private static Lazy<INewsletterService> newsletterService;
			private static Lazy<IMessageService> messageService;
			private static Lazy<IInternalNotificationService> internalNotificationService;
			private static Lazy<IAudioService> audioService;
		}

		/// <summary>
		/// Fetches the Version.xml from pelvedor api.
		/// </summary>
		internal static string VersionXml {
			get {
				var url = Url;
				url += "/versions.xml";
				var client = new WebClient ();
				return client.DownloadString (url);
			}
		}

		internal static void CheckForRuntimeUpdate(Action<string> onUpdateAvailable, bool force = false) {
			if (!inLiveviewSession || _deviceSimulation == AMDeviceSimulation.None || (mitaDex?.LiveViewUrl != null && Url != null && Url.Contains(mitaDex.LiveViewUrl))) {
				var url = Url;
				try {
					new WebClient().DownloadStringAsync(new Uri(string.Concat(url, "/versions.xml")));
				} catch (Exception) { // If the runtime fails to reach the versions file, make sure, not to start downloading the app.
				}
			}
		}
	}
}
