using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

using Foundation;
using UIKit;
using CoreGraphics;
using CoreLocation;
using CoreMedia;
using System.Net.NetworkInformation;

using Pelvedor;
using Pelvedor.Services;
using Pelvedor.IoC;
using ObjCRuntime;

namespace Pelvedor
{
    [Register("AppDelegate")]
    partial class AppDelegate : UIApplicationDelegate
    {
        private static readonly string URLSCHEMA;

        private static readonly string URLSCHEMA_SOLLEVAN;

        private static readonly string URLSCHEMA_WHITELABEL;

        internal static int counter;

        private nint backgroundTask;

        public WindowManager WindowManager
        {
            get
            {
                return windowManager;
            }
        }

        private static ImageHandler imgCache;

        private WindowManager windowManager;

        private UIWindow mainWindow;

        PulseTimer splashtimer;

        private NSObject AccellerometerObserver;

        private Services.INotificationServiceIOS iosNotificationService;


        /// <summary>
        /// The tags of a customer's campaign history content.
        /// </summary>
        internal static readonly System.Collections.Generic.KeyValuePair<string, object>[] CampaignHistoryTag = { new System.Collections.Generic.KeyValuePair<string, object>("type", "CampaignHistory") };

        internal static UIViewController RootViewController
        {
            get
            {
                return UIApplication.SharedApplication.KeyWindow.RootViewController;
            }
        }

        internal static ImageHandler AppImageCache
        {
            get
            {
                return imgCache ?? (imgCache = new ImageHandler());
            }
            set
            {
                imgCache = value;
            }
        }



        internal static UIViewController ApplicationStructure
        {
            get
            {
                var rootViewController = RootViewController;
                if (rootViewController == null)
                {
                    throw new Exception("Application structure not yet defined");
                }
                return rootViewController;
            }
        }

        /// <summary>
        /// The app's delegate.
        /// </summary>
        internal static AppDelegate ThisApp
        {
            get { return UIApplication.SharedApplication.Delegate as AppDelegate; }
        }

        /// <summary>
        /// The navigation the app shows its screens in.
        /// </summary>
        internal UINavigationController CurrentNavigationController
        {
            get { return NavigationController; }
        }

        /// <summary>
        /// The item of the screen in front.
        /// </summary>
        internal ApplicationItem ActiveApplicationItem
        {
            get { return WidgetBase.CurrentPage?.ApplicationItem; }
        }

        internal static UINavigationController NavigationController
        {
            get
            {
                return RootViewController as UINavigationController;
            }
        }

        private List<INotifyEnterBackground> EnterBackgroundNotifications = new List<INotifyEnterBackground>();


        /// <summary>
        /// Clears the cached configuration and reruns the launch path with the current application;
        /// it does nothing when no application is loaded.
        /// </summary>
        public void RebootEnviroment()
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                System.Diagnostics.Debugger.Break();
            }

            BootLoader.logger.Log("Rebooting environment...");
            //Clear config cache
            BootLoader.delCache();
            var app = ContextService.Context.GetApplicationOrNull(); ;
            if(app == null){
                return;
            }

            InitializeServices();
            HandleApplicationLaunched(app, null);


        }

        private void InitializeServices()
        {
            var services = ServiceLocator.Default;
            Widget.RegisterAll(typeof(AppDelegate).Assembly);
            services.RegisterType<ICMSDataService, CMSDataService>(null, RegistrationType.Single, true);
            services.RegisterInstance(typeof(IApplicationService), new ApplicationService(ServiceLocator.Get<ICMSDataService>()), null, null);
            services.RegisterInstance(typeof(IApplicationSettingsService), new ApplicationSettingsService(ServiceLocator.Get<IApplicationService>()), null, null);
            services.RegisterType<IViewControllerProviderService, ViewControllerProviderService>(null, RegistrationType.Single, true);
            services.RegisterType<IApplicationUpdateService, ApplicationUpdateService>(null, RegistrationType.Single, true);
            services.RegisterType<IShakerService, ShakerService>(null, RegistrationType.Single, true);
            services.RegisterInstance(typeof(IApplicationDeploymentService), new ApplicationDeploymentService(ServiceLocator.Get<IApplicationService>(), ServiceLocator.Get<IApplicationUpdateService>()), null, null);
            services.RegisterType<DataProviderService, DataProviderService>(null, RegistrationType.Single, true);
            services.RegisterType<Services.ISendMailService, Services.SendMailService>(null, RegistrationType.Single, true);
            services.RegisterType<Runtime.IEffectService, EffectService>(null, RegistrationType.Single, true);
            services.RegisterType<IUserLocationService, UserLocationService>(null, RegistrationType.Single, true);
            services.RegisterInstance(typeof(CommandHandler), new CommandHandler("Logic", typeof(CommandMethodAttribute)), null, null);
            services.RegisterType<Scripting.AMScriptingContext, Scripting.AMScriptingContext>(null, RegistrationType.Single, true);
            services.RegisterType<Scripting.ApplicationItemScriptingProvider, Scripting.ApplicationItemScriptingProvider>(null, RegistrationType.Single, true);
            services.RegisterType<IValidationService, ValidationService>(null, RegistrationType.Single, true);
            services.RegisterType<IMessageService, MessageService>(null, RegistrationType.Single, true);
            services.RegisterType<IDispatcherService, DispatcherService>(null, RegistrationType.Single, true);
            services.RegisterType<IWebWorkerService, WebWorkerService>(null, RegistrationType.Single, true);
            services.RegisterInstance(typeof(IExternalCMSDataService), new ExternalCMSDataService(ServiceLocator.Get<IApplicationService>(), ServiceLocator.Get<IWebWorkerService>()), null, null);
            services.RegisterType<IJanitorService, JanitorService>(null, RegistrationType.Single, false);
            services.RegisterType<ICalendarService, CalendarService>(null, RegistrationType.Single, true);
            services.RegisterType<IShareService, ShareService>(null, RegistrationType.Single, true);
            services.RegisterType<IContactsService, ContactsService>(null, RegistrationType.Single, true);
            services.RegisterType<INotificationService, NotificationService>(null, RegistrationType.Single, true);
            services.RegisterInstance(typeof(INotificationServiceIOS), new NotificationServiceIOS(ServiceLocator.Get<INotificationService>()), null, null);
            services.RegisterType<IInternalNotificationService, InternalNotificationService>(null, RegistrationType.Single, true);
            services.RegisterType<IAudioService, AudioService>(null, RegistrationType.Single, true);
            services.RegisterType<IUIService, UIService>(null, RegistrationType.Single, true);
            services.RegisterType<IStatusBarColoring, StatusBarColoring>(null, RegistrationType.Single, true);
            services.RegisterType<IRootController, RootController>(null, RegistrationType.Single, true);
            services.RegisterType<Shop.Services.IShopApi, Shop.Services.ShopApi>(null, RegistrationType.Single, true);
            services.RegisterType<Shop.Services.IRefreshLoyaltyProgramme, Shop.Services.RefreshLoyaltyProgramme>(null, RegistrationType.Single, true);
            services.RegisterType<INewsletterService, NewsletterService>(null, RegistrationType.Single, true);
            services.RegisterType<IPelvedorService, PelvedorService>(null, RegistrationType.Single, true);
            services.RegisterType<IPelvedorUsageService, PelvedorUsageService>(null, RegistrationType.Single, true);
            services.RegisterInstance(typeof(IApplicationUserAccountService), new ApplicationUserAccountService(ServiceLocator.Get<IPelvedorUsageService>()), null, null);

            ServiceLocator
                .Get<Services.ISendMailService>()
                .Initialize(null);
            // The janitor starts at once, so calls kept from an earlier run are sent again.
            ServiceLocator.Get<IJanitorService>();

        }

        /// <summary>
        /// An app link the app was opened with; once the boot is done it is handled instead of
        /// showing the app's structure.
        /// </summary>
        private NSUrl linkActionUri;

        private static bool runtimeDownloaded;

        /// <summary>
        /// The installed application in front (StartDesigner reads its id and pages).
        /// </summary>
        internal ApplicationInfo ApplicationInfo
        {
            get { return ContextService.Context.GetApplicationOrNull(); }
        }

        /// <summary>
        /// Whether the screen is large enough to show the given screen type in full; on a phone's
        /// screen it is shown in its compact form.
        /// </summary>
        internal static bool IsAppDisplayableForScreenSize(Type type)
        {
            return UIScreen.MainScreen.Bounds.Width >= 768;
        }

        public override bool FinishedLaunching(UIApplication application, NSDictionary launchOptions)
        {
            Log.Current = new Log();
            LaunchHelper.LaunchOptions = launchOptions;
            LaunchHelper.MivoRioDesigner = LaunchHelper.DesignerPreview;
            if (launchOptions != null)
                linkActionUri = launchOptions[UIApplication.LaunchOptionsUrlKey] as NSUrl;
            if (launchOptions != null)
                launchNotification = launchOptions[UIApplication.LaunchOptionsRemoteNotificationKey] as NSDictionary;

            Launch(application, launchOptions);
            return true;
        }

        /// <summary>
        /// Opens the main window and launches the installed application; when none is installed,
        /// the runtime is downloaded first and Launch runs again.
        /// </summary>
        internal void Launch(UIApplication application, NSDictionary options)
        {
            // The app's server, where the image cache downloads from.
            AppData.Url = LaunchHelper.PortalUrl;
            mainWindow = new UIWindow(UIScreen.MainScreen.Bounds);
            mainWindow.RootViewController = new UINavigationController();
            mainWindow.MakeKeyAndVisible();

            InitializeServices();
            iosNotificationService = ServiceLocator.Get<Services.INotificationServiceIOS>();

            ((ApplicationService)ServiceLocator.Get<IApplicationService>()).LoadApplications();
            var app = ContextService.Context.GetApplicationOrNull();
            if (app == null)
            {
                // The runtime is downloaded once; when it brings no application either, the user
                // is told.
                if (runtimeDownloaded)
                {
                    UserMessage.Error("Pelvedor Error", "No application is installed.");
                    return;
                }
                runtimeDownloaded = true;
                DownloadRuntime(LaunchHelper.RuntimeUrl);
                return;
            }

            HandleApplicationLaunched(app, options);
        }

        public override bool OpenUrl(UIApplication application, NSUrl url, string sourceApplication, NSObject annotation)
        {
            HandleUrl(url);
            return true;
        }

        /// <summary>
        /// Ends the app after an error nothing handled: logs it and rethrows it, its stack kept, so
        /// it goes unhandled.
        /// </summary>
        internal static void Shutdown(Exception exception)
        {
            BootLoader.logger.Log("Shutting down after an unhandled error: {0}", exception);
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(exception).Throw();
        }

        /// <summary>
        /// Reports a failed load: the address that failed goes to onFailingUrl, which may open it
        /// another way; without one the user is told what went wrong.
        /// </summary>
        internal static void HandleErrorCode(DWErrorCode code, NSError error, Action<NSUrl> onFailingUrl)
        {
            Pelvedor.Debug.Warning("{0} in {1}: {2}", code.Code, code.MessageHost != null ? code.MessageHost.GetType().Name : "-", error);
            var failing = error != null && error.UserInfo != null ? error.UserInfo["NSErrorFailingURLKey"] ?? error.UserInfo["NSErrorFailingURLStringKey"] : null;
            var url = failing as NSUrl ?? (failing != null ? NSUrl.FromString(failing.ToString()) : null);
            if (url != null && onFailingUrl != null)
                onFailingUrl(url);
            else
                UserMessage.Error(@"Pelvedor", error != null ? error.LocalizedDescription : code.Code.ToString());
        }

        /// <summary>
        /// Opens the page an app link names (its host, e.g. app://Login), presented as a page.
        /// </summary>
        internal void HandleUrl(NSUrl url)
        {
            linkActionUri = null;
            object screen;
            if (url == null || url.Host == null || !LaunchHelper.Screen.TryGetValue(url.Host, out screen))
            {
                BootLoader.logger.Log("No page for link {0}", url);
                return;
            }
            var controller = screen as UIViewController;
            if (controller != null && controller.PresentingViewController == null)
                controller.PresentModalViewController(true);
        }

        private void HandleApplicationLaunched(ApplicationInfo app, NSDictionary options){
            if (!LaunchHelper.MivoRioDesigner)
            {
                LaunchHelper.AssertSettings(app.Settings);
            }

            Console.WriteLine("AppId: "+LaunchHelper.AppInternalId);
            ServiceLocator.Default.RegisterInstance(typeof(ApplicationContext), new ApplicationContext { Application = app }, null, null);
            // The environment's folder of the user's own files (the log-in, for one, is shown only once it exists).
            System.IO.Directory.CreateDirectory(ContextService.Context.CurrentApplicationUserFolder);
            // The screens lay their parts out through a view service, each part made anew.
            ServiceLocator.Default.RegisterType<ViewService, ViewService>(null, RegistrationType.PerCall);
            ServiceLocator.Default.RegisterType<IViewPartFactoryService, ViewPartFactoryService>(null, RegistrationType.PerCall);
            RegisterForPushNotifications(app);
            // The app's own theme (its definition's <theme>) styles the screens built from here on; a
            // running app has no designer theme to record before it.
            if (app.Theme != null)
            {
                ThemeBase.DidLoadDesignerTheme = true;
                Pelvedor.Theme.Load(app.Theme);
            }
            // The usage tracker the screens mark their actions with (Analytics.Current).
            new Analytics();
            // The app's features (e.g. beacons, for an app with an IBeacon item) start with it.
            var externalEvents = new ExternalEventService();
            ServiceLocator.Default.RegisterInstance(typeof(IExternalEventService), externalEvents, null, null);
            externalEvents.Startup(app);
            // An app whose settings name an ad network shows ads: the ad service places a banner on
            // each screen that appears (AdService.Inject).
            if (app.Settings.ContainsKey("AdProvider"))
            {
                Settings.Current.Advertising.Provider = app.Settings["AdProvider"];
                ServiceLocator.Default.RegisterInstance(typeof(IAdService), new AdService(), null, null);
                AdService.Reset();
            }


            // Reuses the image cache from the previous session when one is found, otherwise starts
            // with an empty one.
            AppImageCache = BootLoader.cacheProvider.Get<ImageHandler>("icache") ?? new ImageHandler();

            var vwcl = ServiceLocator.Get<IViewControllerProviderService>();
            windowManager = new WindowManager(mainWindow);
            windowManager.SlideControllerService = vwcl;
            windowManager.HasAppointedViewController = false;
            LaunchHelper.Screen = new Dictionary<string, object>();
            // The window refreshes after every queued task action.
            TaskQueue.RegisterAfterActionDelegate(windowManager.Refresh);

            Action Completion =
                () =>
                BootLoader.EnqueueInitializationTasks(
                    app.Pages,
                    bootContinuation =>
                    {
                        // A pending link skips building the root content and handles the URL
                        // instead.
                        if(linkActionUri != null){
                            InvokeOnMainThread(() => HandleUrl(linkActionUri));
                            return;
                        }

                        var applicationStructure = vwcl.GetOrDefaultBy(ViewControllerType.Root, () => null);
                        var cstr = ApplicationStructure;
                        if (cstr == null)
                        {
                            return;
                        }
                        cstr.SetContentViewController(applicationStructure);
                        // The app's navigation styles its bar (in the first page's style) and gives each
                        // screen it shows its home button and title view.
                        var navigation = cstr as UINavigationController;
                        if (navigation != null && navigation.TopViewController != null && !(navigation.Delegate is DWNavigationControllerDelegate))
                        {
                            var firstPage = app.Pages.OfType<PageItem>().FirstOrDefault(p => p.PageType != PageType.Modal);
                            navigation.Delegate = new DWNavigationControllerDelegate(navigation, false, false, app.Settings.ContainsKey("AdProvider"), firstPage != null ? firstPage.Style : null);
                        }

                        InvokeOnMainThread(() => windowManager.SetupNotif());
                        InvokeOnMainThread(HandleLaunchNotification);
                        // In the designer's live preview the designer takes over once the app is shown.
                        if (LaunchHelper.MivoRioDesigner)
                            InvokeOnMainThread(StartDesigner);
                    },
                    (pages, err) =>
                    {
                        // build the pages
                        TaskQueue.EnqueueTask("App Build", (completedTaskName) =>
                        {
                            var pg = (from page in pages
                                      let view = ViewFactory.CreateView(page, app)
                                      let vc = new ScreenContainer(view) { PageName = page.Name }
                                      select new KeyValuePair<string, object>(page.Name, vc)).ToArray ();
                            var dic = pg.ToDictionary(kv => kv.Key, kv => kv.Value);
                            // The empty-string key maps to the children container, next to the
                            // pages keyed by name.
                            dic.Add(string.Empty, new ScreenContainer(vwcl.GetOrDefaultBy(ViewControllerType.Children, () => null)));

                            LaunchHelper.Screen = dic;

                            foreach (var view in vwcl.GetOrDefaultBy(ViewControllerType.Root, () => null).ChildViewControllers.OfType<Pelvedor.WidgetBase>()){
                              if(view is Pelvedor.WidgetBase)
                                    view.DataTaskCompleted();
                            }

                            app.Pages.OfType<PageItem>().ForEach(p =>
                            {
                                var vc = dic[p.Name] as UIViewController;

                                ViewFactory.CloseAllViews(p);

                                if (p.PageType == PageType.Modal)
                                {
                                    InvokeOnMainThread(() => vc.PresentModalViewController(true));
                                }
                            });

                            FileSystem.WriteTextToFile("LastUsedBackend", ContextService.Context.GetCurrentInstanceName());
                        }, err != null);
                    },
                    (totalProgress, taskProgress, state) =>
                    {
                        // Progress reports of 0 are ignored. The active full-window view accepts
                        // touches again only once the task progress reaches 1.
                        if (taskProgress == 0) return;

                        InvokeOnMainThread(delegate
                        {
                            if (mainWindow.RootViewController != null && mainWindow.RootViewController.View != null)
                            {
                                UIView activeView = mainWindow.RootViewController.View.Subviews.FirstOrDefault(c => c.Frame == mainWindow.Frame);
                                if (activeView != null)
                                {
                                    activeView.UserInteractionEnabled = (taskProgress == 1);
                                }

                                UserMessage.RunProgress("Configuring application...", Pelvedor.UserMessage.MaskType.Custom, 1);
                            }
                            // hide current page, busy!
                        });
                    });

            // When launched from a link, the splash screen is skipped and startup continues at
            // once.
            if (linkActionUri == null)
            {
                ShowDefaultSplashScreen(true, Completion);
            }
            else
            {
                Completion();
            }

        }

        //eg: Hook Here if calling events
        public void RegisterForBackgroundNotifications(INotifyEnterBackground obj){
          // Each listener is registered once; a duplicate registration is ignored.
          if(EnterBackgroundNotifications.Contains(obj))
            return;

          EnterBackgroundNotifications.Add(obj);
        }

        public void UnRegisterForBackgroundNotifications(INotifyEnterBackground obj){
          if(!EnterBackgroundNotifications.Contains(obj))
            return;

          EnterBackgroundNotifications.Remove(obj);
        }

        public override void DidEnterBackground(UIApplication application)
        {

            //App Did Enter Background Stuff Here

            UIView.Animate(0.2d, () => windowManager.AlphaView.Frame = new CGRect(windowManager.AlphaView.Frame.X, windowManager.AlphaView.Frame.Y, windowManager.AlphaView.Frame.Width, windowManager.AlphaView.Frame.Height + 120));
            ContextService.Context.FireCustomSignal(Signals.ApplicationDidEnterBackground);

            // The expiration handler ends the task so the app is not terminated for overrunning
            // its background time.
            backgroundTask = UIApplication.SharedApplication.BeginBackgroundTask(delegate
            {
                UIApplication.SharedApplication.EndBackgroundTask(backgroundTask);

            });

            if (AccellerometerObserver != null)
            {
                UIAccelerometer a = new UIAccelerometer();
                a.Delegate = null;
                UIAccelerometer.SharedAccelerometer.Dispose();
            }

            UIApplication.SharedApplication.BeginReceivingRemoteControlEvents();

            // Each stay in the background counts from 0 again, so the action runs every time.
            counter = 0;
            if (counter >= 0)
            {
                InvokeOnMainThread(delegate
                {
                  // The delay grows with counter, at 0.01 seconds per step; counter 4 gives 0.05
                  // seconds. A negative counter, set on return to the foreground, skips the action
                  // entirely.
                  UtilityMethods.PerformAfterDelay((counter + 1) * 0.01f, delegate
                    {

                        ServiceLocator
                            .Get<Runtime.IEffectService>()
                            .SendAction(
                                SendAction.DidEnterBackground,
                                WidgetBase.CurrentPage);

                  });

                });
            }

            ClearUserBoundContentUnlocks();
            UpdateLastKnownUserLocationForPushMessages();

            foreach (var cb in EnterBackgroundNotifications)
            {
                try
                {
                    cb.OnAppEnterBackground();
                }
                catch (Exception e)
                {
                    Debug.TraceFormat("[AppDelegate] Unhandled exception while calling OnAppEnterBackground on {0}: {1}", cb.GetType().FullName, e);
                }
            }
        }

        public override void WillEnterForeground(UIApplication application)
        {

            //App Will enter Foreground stuff here

            counter = -1;

            UIView.Animate(0.2d, () => windowManager.AlphaView.Frame = new CGRect(windowManager.AlphaView.Frame.X, windowManager.AlphaView.Frame.Y, windowManager.AlphaView.Frame.Width, windowManager.AlphaView.Frame.Height - 120));

            UIApplication.SharedApplication.EndBackgroundTask(backgroundTask);

            ContextService.Context.FireCustomSignal(Signals.ApplicationDidEnterForeground);

            UIApplication.SharedApplication.EndReceivingRemoteControlEvents();

            foreach (var cb in EnterBackgroundNotifications)
            {
                try
                {
                    cb.OnAppLeaveBackground();
                }
                catch (Exception e)
                {
                    Debug.TraceFormat("[AppDelegate] Unhandled exception while calling AppResignsDefault on {0}: {1}", cb.GetType().FullName, e);
                }
            }
            // All listeners are dropped after the app returns to the foreground, so each must
            // register again before the next background transition.
            EnterBackgroundNotifications.Clear();
        }

        private void ClearUserBoundContentUnlocks()
        {
            var user = ContextService.Context.GetCurrentUser();
            if (user == null || user is GuestUser)
            {
                BootLoader.logger.Log("There is an issue with the logged in user {0}", user);
                return;
            }

            string lastKnownUserId =
                CacheProvider.DefaultCacheProvider.Get<string>(BootLoader.cacheKeyUserId);

            bool changedUser = false;
            if (AppData.Sandbox == null)
            {
                // The UserMatch flag is read before it is set to TRUE, so changedUser reflects the
                // value from before this call.
                var db = LiveResolver.CreateLiveDb(user.Id);
                changedUser = db.GetConfig("UserMatch", "FALSE").Equals("TRUE");
                db.SetConfig("UserMatch", "TRUE");
                db.Close();
            }
            else
            {
                changedUser = AppData.Sandbox.GetConfig("UserMatch", "FALSE").Equals("TRUE");
                AppData.Sandbox.SetConfig("UserMatch", "TRUE");
            }

            //meaning userchanged
            if (string.IsNullOrWhiteSpace(lastKnownUserId) || (!string.IsNullOrWhiteSpace(lastKnownUserId) && !lastKnownUserId.Equals(user.Id)) || !changedUser)
            {
                CacheProvider.DefaultCacheProvider.Set(BootLoader.cacheKeyUserId, user.Id);
                var unlocksPath =
                    Path.Combine(
                        ContextService.Context.CacheLocation,
                        LaunchHelper.AppInternalId + "_unlocks");
                if (Directory.Exists(unlocksPath))
                    Directory.Delete(unlocksPath, true);
            }
        }

      private void UpdateLastKnownUserLocationForPushMessages()
        {
            var locationService =
                ServiceLocator
                    .Get<IUserLocationService>();


            EventHandler lcs = null;
            lcs = (s, e) =>
            {
                locationService.LocationChanged -= lcs;
                var currentLocation = locationService.GetCoordinate();
                if (currentLocation != null && currentLocation.HasValue)
                {
                    ContextService.Context.SetUserLocation(
                        currentLocation.Value.Latitude,
                        currentLocation.Value.Longitude);
                }
                else
                {
                    ContextService.Context.SetUserLocation(0, 0);
                }
            };

            // The handler detaches itself when the requested location arrives.
            locationService.LocationChanged += lcs;

            if (locationService.CanOperate())
                locationService.RequestLocationChange();
            else
                locationService.LocationChanged -= lcs;
        }

        private void DownloadRuntime(string url)
        {
            LaunchHelper.Initializing = true;
            UtilityMethods.RunInWorkerThread(delegate
            {

                // download through version and schema
                string fileName = "runtime.zip";


                IList<Script> runtimeScripts = new List<Script>();
                const string runtimePath = "runtime/";

                try {
                    BootLoader.logger.Log("Downloading {0}", url);
                    using (var client = new SchemaDownloader()) {
                        BootLoader.logger.Log("Using scripts");
                        runtimeScripts = client.DownloadScripts(url);
                    }
                } catch(Exception ex) {
                    BootLoader.logger.Log("Error when Downloading {0} : {1}", url, ex);
                    UtilityMethods.RunOnMainThread(() => UserMessage.Error("Pelvedor Error", "Unable to download runtime: " + ex.Message));
                    LaunchHelper.Initializing = false;
                    return;
                }


                BootLoader.logger.Log("Scripts count: {0}", runtimeScripts.Count);
                foreach (Script script in runtimeScripts)
                {
                    BootLoader.logger.Log("Checking script {0} run={1}", script.Name, script.RunLocation);
                    // Only BOOTLOADER scripts are installed, and the loop stops after the first
                    // one that succeeds.
                    if (!script.RunLocation.Equals("BOOTLOADER")) continue;

                    try
                    {
                        fileName = Path.Combine(System.Environment.CurrentDirectory, runtimePath + script.Name);
                        BootLoader.logger.Log("Filename: {0}", fileName);
                        var path = Path.Combine(System.Environment.CurrentDirectory, runtimePath);
                        BootLoader.logger.Log("Check path: " + path);
                        // Rejects script names that resolve outside the runtime folder, such as
                        // ones containing "..", before anything is deleted or written.
                        if (!IsInsideFolder(path, fileName))
                            throw new InvalidOperationException("Script name points outside the runtime folder: " + script.Name);
                        if (Directory.Exists(path))
                        {
                            FileSystem.DeleteRecursive(path);

                            if (File.Exists(fileName))
                                File.Delete(fileName);

                        }
                            Directory.CreateDirectory(path);

                        BootLoader.logger.Log("Downloading {0}", script.Source);
                        using (var client = new SchemaDownloader())
                        {
                            client.DownloadFile(script.Source, fileName);
                        }

                        BootLoader.logger.Log("Unzipping");
                        using (var zip = File.OpenRead(fileName)) ZipUtils.Extract(zip, path);
                        break;
                    }
                    catch (Exception ex)
                    {
                        BootLoader.logger.Log("Error when Downloading {0} : {1}", url, ex);
                        UtilityMethods.RunOnMainThread(() => UserMessage.Error("Pelvedor Error", "Unable to read bootstrap file: " + ex.Message));
                        LaunchHelper.Initializing = false;
                    }
                }



                // Launch runs even when every download failed.
                UtilityMethods.RunOnMainThread(() => Launch(UIApplication.SharedApplication, LaunchHelper.LaunchOptions));
            });


        }

        private static bool IsInsideFolder(string folder, string file)
        {
            var root = Path.GetFullPath(folder);
            // The separator is appended so that "runtime" does not prefix-match a sibling such as
            // "runtime2".
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
                root += Path.DirectorySeparatorChar;
            return Path.GetFullPath(file).StartsWith(root, StringComparison.Ordinal);
        }

        internal void StartDesigner()
        {

          
            //remove the object to allow the Native Messageboxes show
            NSNotificationCenter.DefaultCenter.RemoveObserver(this);

            splashtimer.Dispose();
            LaunchHelper.ScriptMessage = "Starting Pelvedor Designer...";

            #region TextMessageAlphaChanger
            //TextMessageAlphaChanger is changing the value of the _message panel from TRUE to FALSE on his creation

            TextMessageAlphaChanger tmac = new TextMessageAlphaChanger();

            tmac.Run(ref LaunchHelper._message, TimeSpan.FromSeconds(10));

            #endregion

            Backend backend = new Backend(ApplicationInfo.AppId, ApplicationInfo.AppInternalId);
            Widget.CreateWidget += Widget.CreateWidgetHandler;

            var pageItems = ApplicationInfo.Pages;
            var wg = Panel.GenerateWidgets(pageItems.Select(w => (PageItem)w).Select(w => w.View).ToArray());
            Panel.MergeWidgets(pageItems, wg);

            DeviceSharedMethods.StartMonitorForAccelerations(ref AccellerometerObserver);

            // The designer's info is asked for now and every few seconds after, on a thread of its own,
            // so a change made in the designer shows on the open screen.
            var timer = designerTimer = new PulseTimer(TimeSpan.FromSeconds(2));
            timer.RunInBackground("Designer", () =>
            {
                do
                    MitaDexManager.Backbone.LoginManager.UpdateDesignerInfo();
                while (LaunchHelper.MivoRioDesigner && timer.WaitFor(2000) > 0);
            });
        }

        internal void ShowSplashScreen(bool autoTimeOut, string imageUrl, Action continueWith)
        {
            string url = imageUrl;

            //Show Image in a timer duration.
            UIImage image = ImageLoader.DefaultRequestImage(new Uri(url), this);

            UIColor.FromPatternImage(image.Scale(new CGSize(mainWindow.Frame.Width, mainWindow.Frame.Height)));

            var wid = UIScreen.MainScreen.Bounds.Width;
            var high = UIScreen.MainScreen.Bounds.Height;

            mainWindow.BackgroundColor = UIColor.DarkGray;


            #region Sizes
            var factorW = wid / image.Size.Width;
            var factorH = high / image.Size.Height;


            // The smaller ratio keeps the whole image on screen: a 1000x2000 image on a 500x800
            // screen gives min(0.5, 0.4) = 0.4, so the image becomes 400x800.
            var factor = factorH < factorW ? factorH : factorW;
            var newWidth = image.Size.Width * factor;
            var newHeight = image.Size.Height * factor;
            #endregion

            #region Show
            Runtime.DispatchToMainThread(delegate
            {
                windowManager.ShowImageInWindow(image, new CGRect(mainWindow.Frame.X, mainWindow.Frame.Y, mainWindow.Frame.Width, mainWindow.Frame.Height), UIViewContentMode.ScaleAspectFit);
            });
            #endregion

            #region Timer and Kill Image
            if (autoTimeOut)
            { splashtimer = new PulseTimer(TimeSpan.FromSeconds(6.7), delegate { Runtime.DispatchToMainThread(continueWith); }); }
            #endregion
        }

        internal void ShowDefaultSplashScreen(bool autoTimeOut, Action continueWith)
        {
            #region SetSplashColor
            UIImage image = null;

            if(BootLoader.jsonDescriptor != null) {
                var url = (string)BootLoader.jsonDescriptor.GetValueOrDefault("splash");
                if(!string.IsNullOrEmpty(url))
                    image = ImageLoader.DefaultRequestImage(new Uri(url));
            }

            // whitelabel 
            if (image == null)
            {
                // Falls back to the bundled image when the descriptor has no splash URL or the
                // image fails to load.
                image = UIImage.FromBundle("Default.png");
            }

            UIColor.FromPatternImage(image.Scale(new CGSize(mainWindow.Frame.Width, mainWindow.Frame.Height)));

            var wid = UIScreen.MainScreen.Bounds.Width;
            var high = UIScreen.MainScreen.Bounds.Height;


            mainWindow.BackgroundColor = UIColor.Clear;


            #endregion

            #region Sizes
            var factorW = wid / image.Size.Width;
            var factorH = high / image.Size.Height;


            var factor = factorH < factorW ? factorH : factorW;
            var newWidth = image.Size.Width * factor;
            var newHeight = image.Size.Height * factor;
            #endregion

            #region Show
            Runtime.DispatchToMainThread(delegate
            {
                windowManager.ShowImageInWindow(image, new CGRect(mainWindow.Frame.X, mainWindow.Frame.Y, mainWindow.Frame.Width, mainWindow.Frame.Height), UIViewContentMode.ScaleAspectFit);
            });
            #endregion



            #region Timer and Kill Image
            if (autoTimeOut)
            {
                splashtimer = new PulseTimer(TimeSpan.FromSeconds(4.7), delegate
                {
                    Runtime.DispatchToMainThread(continueWith);
                });
            }
            #endregion
        }

        internal void SetAppInstance(UIViewController ctrl)
        {

            WindowManager.HasAppointedViewController = true;
            RootViewController.View = ctrl.View;
        }

        private void DidReceiveRemoteControl(UIEvent uiEvent)
        {
        }

        internal static void AddImageToLocalCache(string guid, byte[] data, UIImage image)
        {
            AddImageToLocalCache(guid, data, image, ImageRequestSize.Full);
        }

        internal static void AddImageToLocalCache(string guid, byte[] data, UIImage image, ImageRequestSize size)
        {
            if (imgCache == null)
            {
                imgCache = new ImageHandler();
            }

            // The cache key combines the guid with the size, so each size of the same image is
            // stored separately.
            imgCache.AddImage(guid + "_" + size, data, image);
            BootLoader.cacheProvider.Set("icache", imgCache);
        }

        public override void DidRegisterUserNotificationSettings(UIApplication application, UIUserNotificationSettings notificationSettings)
        {
            Debug.TraceFormat("user notification settings: {0}", notificationSettings);
            iosNotificationService.UserDidRegisterUserNotificationSettings(notificationSettings);
        }

        public override void RegisteredForRemoteNotifications(UIApplication application, NSData deviceToken)
        {
            //device token issue: http://stackoverflow.com/a/9372848/349353 & http://stackoverflow.com/a/7344117/349353
            string hexString = BitConverter.ToString(deviceToken.ToArray()).Replace("-", "").ToLowerInvariant();

            ContextService.Context.SetCustomDeviceId(hexString);
            Debug.TraceFormat("registered remote apn service, token {0}", hexString);
            ServiceLocator.Get<INotificationService>().NotificationToken = hexString;
            if (MitaDexManager.Backbone != null)
                UtilityMethods.RunInWorkerThread(() => MitaDexManager.Backbone.RegisterPushnotification(hexString));
        }

        public override void FailedToRegisterForRemoteNotifications(UIApplication application, NSError error)
        {
            Debug.TraceFormat("failed to register push notifications: {0}", error);
        }

        public override void ReceivedRemoteNotification(UIApplication application, NSDictionary userInfo)
        {
            Debug.TraceFormat("received remote notification: {0}", userInfo);
            iosNotificationService.HandleNotification(userInfo);
        }


        public override void HandleAction(UIApplication application, string actionIdentifier, NSDictionary remoteNotificationInfo
            , Action completionHandler)
        {
            Debug.TraceFormat("received remote action notification {0} (callback {1}): {2}", actionIdentifier, completionHandler, remoteNotificationInfo);
            iosNotificationService.HandleNotification(remoteNotificationInfo, actionIdentifier, completionHandler);
        }

        public override void HandleAction(UIApplication application, string actionIdentifier
            , UILocalNotification localNotification, Action completionHandler)
        {
            Debug.TraceFormat("received local action notification {0} (callback {1}): {2}", actionIdentifier, completionHandler, localNotification.UserInfo);
            iosNotificationService.HandleNotification(localNotification.UserInfo, actionIdentifier, completionHandler);
        }

        public override void ReceivedLocalNotification(UIApplication application, UILocalNotification notification)
        {
            Debug.TraceFormat("received local notification: {0}", notification.UserInfo);

            iosNotificationService.HandleNotification(notification.UserInfo);
        }

        /// <summary>
        /// The pages of the app's navigation, the first at the bottom and the one shown last.
        /// </summary>
        internal LinkedList<UIViewController> PageNavigationStack
        {
            get
            {
                var navigation = NavigationController;
                return new LinkedList<UIViewController>(navigation != null ? navigation.ViewControllers : new UIViewController[0]);
            }
        }

        /// <summary>
        /// The application in front.
        /// </summary>
        internal static TheApp CurrentApplication
        {
            get { return TheApp.Current; }
        }

        /// <summary>
        /// The app's delegate (Instance); null before launch.
        /// </summary>
        internal static AppDelegate Current
        {
            get { return Instance; }
        }

        /// <summary>
        /// The context of the running application.
        /// </summary>
        internal ApplicationContext Context
        {
            get { return ApplicationContext.Instance; }
        }

        /// <summary>
        /// The app's delegate; null before launch.
        /// </summary>
        /// <summary>
        /// Opens the row's detail from the screen: the screen of the item's detail for the row.
        /// </summary>
        internal void OpenDetailView(Guid applicationId, UIViewController from, CMSListContent row, System.Collections.Generic.ICollection<CMSListContent> rows)
        {
            var item = CommandHandler.FindApplicationItem(i => i.Id == applicationId);
            if (item == null || from.NavigationController == null)
                return;
            // The row opens in the app's detail screen, which steps through the rows shown with it.
            var detailItem = ApplicationItem.Create(item, Application.Configuration.DetailWidget, Constants.DATASET_CONFIG_TYPE);
            detailItem.DataManager.ContentItems = rows != null && rows.Contains(row) ? rows.ToList() : new List<CMSListContent> { row };
            ApplicationItem.MakeNotSingleton(detailItem);
            detailItem.Title = row.Title;
            detailItem.ExplicitDetailItem = row;
            var detail = ActivityResults.InstantiateWidget(detailItem) as UIViewController;
            if (detail != null)
                from.NavigationController.PushViewController(detail, true);
        }

        internal static AppDelegate Instance
        {
            get { return UIApplication.SharedApplication == null ? null : UIApplication.SharedApplication.Delegate as AppDelegate; }
        }

        /// <summary>
        /// The main window, where sheets are shown.
        /// </summary>
        internal UIWindow window
        {
            get { return mainWindow; }
        }

        internal void DispatchOnUIThread(Action action)
        {
            RunAsyncOnMainThread(action);
        }

        /// <summary>
        /// Runs work on the main thread for code that may be called back on another one.
        /// </summary>
        internal void RunAsyncOnMainThread(Action action)
        {
            UIApplication.SharedApplication.BeginInvokeOnMainThread(() => action());
        }

        /// <summary>
        /// Runs the action on the main thread after what is queued there now.
        /// </summary>
        internal void RunDelayedOnMainThread(Action action)
        {
            UIApplication.SharedApplication.BeginInvokeOnMainThread(() => UIApplication.SharedApplication.BeginInvokeOnMainThread(() => action()));
        }

        /// <summary>
        /// Density-independent points to screen points: on iOS both are the same unit.
        /// </summary>
        internal int DPToPixels(int dp)
        {
            return dp;
        }

        /// <summary>
        /// A colour by the layout's colour names (e.g. "DarkGray") or as hex; gray when it is neither.
        /// </summary>
        internal UIColor CreateUIColor(string name)
        {
            string hex;
            if (name != null && LayoutDefinition.ColorMap != null && LayoutDefinition.ColorMap.TryGetValue(name, out hex))
                name = hex;
            return ColorUtility.ColorFromHex(name) ?? UIColor.Gray;
        }

        /// <summary>
        /// Opens the app's screens.
        /// </summary>
        internal Navigator Navigator
        {
            get { return Navigator.Current; }
        }

        /// <summary>
        /// The controller in front (see ActionController.CurrentController).
        /// </summary>
        internal UIViewController CurrentController
        {
            get { return ActionController.CurrentController; }
        }

        /// <summary>
        /// The app's system font of that size and style.
        /// </summary>
        internal static UIFont Font(FontSize size, FontStyle style = FontStyle.Normal)
        {
            nfloat points = size == FontSize.Small ? UIFont.SmallSystemFontSize : size == FontSize.Large ? UIFont.SystemFontSize + 4 : UIFont.SystemFontSize;
            return style == FontStyle.Bold ? UIFont.BoldSystemFontOfSize(points) : UIFont.SystemFontOfSize(points);
        }

        /// <summary>
        /// The speed of the app's sprite runs: 1 is the normal pace, 1.5 half as fast again.
        /// </summary>
        internal float Speed { get; set; } = 1;

        /// <summary>
        /// The store of the objects kept on the device.
        /// </summary>
        internal ApplicationItemCoreDataWrapper PersistentStoreCoordinator
        {
            get { return persistentStoreCoordinator ?? (persistentStoreCoordinator = new ApplicationItemCoreDataWrapper()); }
        }

        ApplicationItemCoreDataWrapper persistentStoreCoordinator;

        /// <summary>
        /// The address the app's pages are loaded from (its HTML folder); a page's address that
        /// starts with / is under it.
        /// </summary>
        internal static string LocalServerUrl
        {
            get { return new NSUrl(Variabeles.CurrentFolder, true).AbsoluteString.TrimEnd('/'); }
        }

        /// <summary>
        /// The push message the app was opened with; handled once the boot is done.
        /// </summary>
        private NSDictionary launchNotification;

        /// <summary>
        /// Makes the backend's manager for the application and registers the device for push
        /// messages; the token goes to the backend when it comes (RegisteredForRemoteNotifications).
        /// A content id of a push message opens that content.
        /// </summary>
        private void RegisterForPushNotifications(ApplicationInfo app)
        {
            AppData.MitaDex = new MitaDexManager(ServiceLocator.Get<IPelvedorService>(), ServiceLocator.Get<IPelvedorUsageService>(), LaunchHelper.PortalUrl, app);
            var notifications = ServiceLocator.Get<INotificationService>() as NotificationService;
            if (notifications != null)
                notifications.NotificationReceived += OpenNotificationContent;
            ServiceLocator.Get<INotificationService>().EnablePushNotifications();
        }

        /// <summary>
        /// Opens the content a push message names: the item of that id, else of that name; content
        /// the app does not hold is only logged (the message's alert has been shown).
        /// </summary>
        private void OpenNotificationContent(string contentId, Dictionary<string, object> data)
        {
            Guid id;
            var app = ContextService.Context.GetApplicationOrNull();
            var item = app == null || app.Items == null ? null
                : app.Items.Find(i => Guid.TryParse(contentId, out id) ? i.Id == id : i.Name == contentId);
            if (item == null)
            {
                Debug.Warning("No content {0} for the push message", contentId);
                return;
            }
            InvokeOnMainThread(() => UIManager.NavigateTo(item.Id));
        }

        private void HandleLaunchNotification()
        {
            var notification = launchNotification;
            launchNotification = null;
            if (notification != null)
                iosNotificationService.ProcessNotification(notification, true);
        }

        /// <summary>
        /// Opens the item's screen.
        /// </summary>
        internal void OpenTarget(ApplicationItem item)
        {
            UIManager.NavigateTo(item.Id);
        }

        /// <summary>
        /// How the screen is laid out around its content (the ad row, the tab bar at start).
        /// </summary>
        internal ZioSettings ZioSettings { get; } = new ZioSettings();

        /// <summary>
        /// The content item that stands for the app when no other is active (what is shared then);
        /// null when there is none.
        /// </summary>
        internal CMSListContent Cover { get; set; }

        /// <summary>
        /// While set, no alert is shown (a popover is being presented on the iPad).
        /// </summary>
        internal bool NoAlertBecauseIPad { get; set; }

        /// <summary>
        /// The screen the user sees: the top of the key window's navigation (the selected tab's),
        /// or what it presents.
        /// </summary>
        internal UIViewController GetVisibleViewController
        {
            get
            {
                var controller = UIApplication.SharedApplication.KeyWindow?.RootViewController;
                while (controller != null)
                {
                    if (controller.PresentedViewController != null)
                        controller = controller.PresentedViewController;
                    else if (controller is UINavigationController && ((UINavigationController)controller).TopViewController != null)
                        controller = ((UINavigationController)controller).TopViewController;
                    else if (controller is UITabBarController && ((UITabBarController)controller).SelectedViewController != null)
                        controller = ((UITabBarController)controller).SelectedViewController;
                    else
                        break;
                }
                return controller;
            }
        }

        /// <summary>
        /// Asks for the designer's info again while the app is the designer's live preview.
        /// </summary>
        private PulseTimer designerTimer;

        /// <summary>
        /// Opens the item's screen over the controller, in its navigation.
        /// </summary>
        internal void OpenIn(ApplicationItem item, UIViewController from)
        {
            UIManager.PushViewControllerDW(from, item, true);
        }

        /// <summary>
        /// Opens the item's screen in the place of the controller.
        /// </summary>
        internal void OpenInThisView(ApplicationItem item, UIViewController from)
        {
            var navigation = from.NavigationController;
            if (navigation != null && navigation.ViewControllers.Length > 1)
                navigation.PopViewController(false);
            UIManager.PushViewControllerDW(navigation ?? from, item, true);
        }

        /// <summary>
        /// Whether the navigation bar shows the button that writes a post on Facebook (shown while
        /// the Facebook wall is on the screen).
        /// </summary>
        internal bool FacebookComposeButtonVisible { get; private set; }

        /// <summary>
        /// Whether the navigation bar shows the button that reveals the side menu.
        /// </summary>
        internal bool RevealToggleButtonVisible { get; private set; } = true;

        internal void MaakFacebookComposeButtonZichtbaar(bool zichtbaar)
        {
            FacebookComposeButtonVisible = zichtbaar;
        }

        internal void MaakRevealToggleButtonZichtbaar(bool zichtbaar)
        {
            RevealToggleButtonVisible = zichtbaar;
        }
    }
}
