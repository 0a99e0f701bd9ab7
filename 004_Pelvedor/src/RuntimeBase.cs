using System;
using System.Web.Services.Protocols;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Threading;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Diagnostics;
using Foundation;
using UIKit;
using Pelvedor.Services;
using Pelvedor.DataModel;
using ZXing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Pelvedor
{
/// <summary>
/// Runtime class base and service controller
/// Covers common application lifecycle
/// </summary>
	internal partial class RuntimeBase
	{
		protected static object syncRoot = new object ();
		protected static RuntimeBase instance;

		private string _options;
		private static readonly string SimulatorConfigurationFile = "Configuration.xml";

		protected string drawingNo;
		protected bool splashCompleted;
		protected bool newDrawing;
		protected bool loadComplete;
		protected bool abort;
		private object updateLock = new object();
		private bool startCompleted;

		private static Pelvedor.Services.IApplicationService applicationService = null;
		private static Pelvedor.Services.IApplicationDeploymentService applicationDeploymentService = null;

		/// <summary>
		/// Indicator for active application state
		/// Needed to trigger Start / Cancel features
		/// during downloads or application load progress
		/// </summary>
		private ApplicationInfo _active;

		private PropertyBag configuration;
		private bool debuggingEnabled;
		private string launching;
		private bool singleAppMode;
		private BootLoader worker;
		private bool startInDesignBlock;
		private string imageLocation;
		private PropertyBag simulatorConfiguration;

		private static System.Threading.Thread Launcher;
		internal static int LastUpdateId;

		internal static RuntimeBase Base
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return MyInstance; }
		}

		internal string MarkerFile
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		/// <summary>
		/// Command line options
		/// </summary>
		internal string Options
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_options = value;
			}	
		}

		/// <summary>
		/// Current DrawingNumber or Community Invite Code
		/// based on the menu entry selected by the user. Will 
		/// be stored as these values are used as identifiers
		/// for the selected application
		/// </summary>
		internal string DrawingNo
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return drawingNo; }
		}

		/// <summary>
		/// Marks the beginning of an update to detect timeouts
		/// </summary>
		internal DateTime UpdateStarted
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { }
		}

		internal ApplicationInfo ActiveApplication
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _active = value; }
		}

		/// <summary>
		/// Application Config - Maintains vital feature and runtime settings
		/// </summary>

		internal PropertyBag Configuration
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { configuration = value; }
		}

		/// <summary>
		/// Development Mode Support.
		/// </summary>
		/// <value><c>true</c> if debugging enabled; otherwise, <c>false</c>.</value>
		internal bool DebuggingEnabled
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { debuggingEnabled = value; }
		}

		/// <summary>
		/// Transition phase from startup to updating
		/// During this phase the splash can indicate a bootimage
		/// or alternative welcome screen while waiting for the system
		/// to continue downloading or loading the current application
		/// </summary>
		internal string Launching
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { launching = value; }
		}

		/// <summary>
		/// Defines whether RuntimeBase will provide
		/// startup services and manages control flow across
		/// settings, downloads and update checking
		/// If false, the control flow will be managed externally
		/// </summary>
		internal bool SingleAppMode
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { singleAppMode = value; }
		}

		/// <summary>
		/// Whether the app is shown as a gallery: gallery options are set for it.
		/// </summary>
		internal bool IsGalleryMode ()
		{
			return AppData.CurrentGalleryOptions != null;
		}

		/// <summary>
		/// Async processor for startup, update and launch tasks
		/// </summary>
		internal BootLoader Worker
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { worker = value; }
		}

		/// <summary>
		/// Opens the studio in design block mode if blockId in a runtime config file is set to a value 
		/// other than Guid.Empty
		/// </summary>
		internal bool StartInDesignBlock
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { startInDesignBlock = value; }
		}

		/// <summary>
		/// Changes the background image. Only allowed if StartInDesignBlock is true. 
		/// </summary>
		internal string ImageLocation
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (startInDesignBlock)
					imageLocation = value;
			}
		}

		/// <summary>
		/// Not implemented.
		/// Use specific start page seperate from webview root (including localhost)
		/// </summary>
		internal Guid StartLocation
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// <summary>
		/// Not implemented
		/// Use specific landing page after all updates completed (including localhost)
		/// </summary>
		internal Guid AfterUpdateLocation
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// <summary>
		/// Not implemented.
		/// Access runtime config values, including custom values. Values will be stored
		/// Custom value keys need to include a suffix of '_app' indicating bundle scope, 
		/// or '_user' indicating persistent scope that will survive bundle updates
		/// </summary>
		internal string this[string key]
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		internal PropertyBag SimulatorConfiguration
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { simulatorConfiguration = value; }
		}

		private static RuntimeBase MyInstance
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return instance; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance is
		/// part of a host application
		/// </summary>
		/// <value><c>true</c> if this instance is hosted; otherwise, <c>false</c>.</value>
		internal bool IsHosted
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		internal event UnhandledExceptionEventHandler OnUnhandledException;

		/// <summary>
		/// The app indicates an invalid drawing number.
		/// e.g. as a result of a manual launch indent
		/// or any scenario where a local app cannot be revealed
		/// and sync is either not possible or timed out
		/// </summary>
		internal event Action<string> InvalidDrawingNumber;

		internal event Action<ApplicationInfo> ApplicationInitializing;

		internal event Action<ApplicationInfo> ApplicationLaunched;

		internal event Action<ApplicationInfo> ApplicationDidUpdate;

		internal event Action<ApplicationInfo> ApplicationShouldRestart;

		internal event Action<ApplicationInfo> ApplicationUpdateFailed;

		internal event Action<ApplicationInfo> ApplicationCorrupted;

		internal event Action<ApplicationInfo> ApplicationLaunchFailed;

		/// <summary>
		/// Reports progress on loading data.
		/// </summary>
		internal event EventHandler<ProgressEventArgs> ApplicationLoadProgressChanged;

		/// <summary>
		/// The server asserts that the current application is already up to date.
		/// If there was a pending update, the application should start asap.
		/// </summary>
		internal event EventHandler ApplicationIsUpToDate;

		internal event Action<string> ApplicationDeleted;

		internal event Action<ApplicationInfo> ApplicationStarted;

		internal event Action<string> RuntimeDownload;


		/// <summary>
		/// For platform runtimes (Runtime) that run their own start sequence through the Initialize
		/// override; registers this instance as the runtime.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected RuntimeBase ()
		{
			lock (syncRoot) {
				if (instance == null)
					instance = this;
			}
			Initialize (false, null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal RuntimeBase (Type placeholderWidget)
		{
			Initialize (false, placeholderWidget);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ClearInstance ()
		{
			lock (syncRoot) {
				instance = null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal RuntimeBase (Type placeholderWidget, bool debug)
		{
			Initialize (debug, placeholderWidget);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void SetStartLocation (Guid location, bool shouldOpenInDesigner = false)
		{
			if (startInDesignBlock || shouldOpenInDesigner) {
				if (location != Guid.Empty)
					drawingNo = location.ToString ();
			}
		}

		/// <summary>
		/// Loads and validates the settings and controls the application start sequence
		/// for when a built in middleware implementation is used (SingleAppMode = true)
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Initialize (bool debug, Type placeholder)
		{

			if (null == RuntimeBase.instance) {
				lock (syncRoot) {
					if (null == RuntimeBase.instance) {
						RuntimeBase.instance = this;
					} else {
						throw new ApplicationException ("Bootloader Missing, there was more than one RuntimeBase created. Make Sure this block is the only one on the map.");
					}
				}

			} else if (RuntimeBase.instance != this) {
				throw new ApplicationException ("Bootloader Missing, there was more than one RuntimeBase created. Make Sure this block is the only one on the map.");
			}

			if (IsHosted == true)
				throw new ApplicationException ("Cannot initialize hosting class RuntimeBase with Initialize call");

			try {

				ReadConfig ();

				if (configuration != null) {

					this.DebuggingEnabled = this.configuration ["DebuggingEnabled"] == "true";
				}

			} catch (System.InvalidOperationException ex) {

				HandleConfigReadError (ex);

			} catch (System.Runtime.Serialization.SerializationException ex) {

				HandleConfigReadError (ex);

			} catch (Exception ex) {

				HandleConfigReadError (ex);
			}

			Worker = BootLoader.CreateInstance (placeholder);

			// Get new SplashScreenImage if the user delete the app and installed it again
			if (DownloadHandler.DrawingNameRegistry ().ContainsKey (drawingNo)) {
				var directory = new System.IO.DirectoryInfo (DataFolderService.GetFolder ("data"));
				if (directory != null && !(directory.EnumerateFileSystemInfos ().Any ())) {
					// update the content from backup
					foreach (ApplicationItem item in _active.FlattenedForEach()) {
						if (item.Type == "InboundPhoneGap") {
							var newItem = DownloadHandler.AppItemRegistry () [item.Name];
							item.SplashScreenImage = newItem.SplashScreenImage;
							item.SplashScreenImage.Type = item.Type;
						}
					}
				}
			}

#if DEBUG
			Debug.WriteLineIf (_active != null, "Showing splash for " + _active.DrawingNo + " in Build " + _active.Version + "." + (_active.ContentModified > 0 ? " Showing update #" + _active.ContentModified : " ") + ". Current time is " + System.DateTime.Now);
#endif
			this.ShowSplash (_active);

			_active.Load ();

			UpdateApplication ();

		}



		/// <summary>
		/// Resets the runtime state for the next application
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Reset (bool includingApp = true)
		{
			drawingNo = string.Empty;
			splashCompleted = false;
			loadComplete = false;
			startCompleted = false;
			ActiveApplication = null;
			if (includingApp) {
				injectJS ("localStorage.debugging = " + (debuggingEnabled ? "true" : "false"));
			}
		}

		/// <summary>
		/// Updates the application.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateApplication (bool autoRestart = false, bool forceFullUpdate = false)
		{
			this.UpdateStarted = DateTime.Now;
			UpdateHandler handler = new UpdateHandler (_active);
			handler.Update (forceFullUpdate).ContinueWith ((nextTask) => UpdateCompleted (autoRestart, nextTask.Result));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateCompleted (bool autoRestart, CompletedEventArgs e)
		{
			System.Diagnostics.Debug.WriteLine ("RuntimeBase::UpdateCompleted");

			switch (e.Completion) {

			case CompletionStatus.Completed:
				this.HandleApplicationDidUpdate (e.Application);
			ActiveApplication = e.Application;
				UpdateCenterMenu (_active);
				break;

			case CompletionStatus.AppUpdated:
				this.HandleApplicationShouldRestart (_active);
			break;


			case CompletionStatus.Failed:
				this.HandleApplicationUpdateFailed (_active, e.Error?.Message);
			break;


			case CompletionStatus.Canceled:
				break;


			case CompletionStatus.InvalidDrawingNumber:
				this.HandleInvalidDrawingNumber (this.drawingNo);
			break;
			}

		}

		/// <summary>
		/// Schedules the launch and either triggers the application start
		/// or defers this operation if an update has not complete.
		/// Deferrals will resume after the update is complete
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private async void ScheduleLaunch (string drawingNo = "")
		{

			ShowPelveDorSplash (shouldTimeOut: true, continueWith: () => {
				UpdateApplication ();
			});

		}

		/// <summary>
		/// Cancel this instance. Canceling does not shut the app down.
		/// The best you can expect here is to re-try the update from scratch
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Cancel ()
		{
			HandleApplicationLaunchFailed(_active, (_active != null ? _active.DrawingNo : "") + " canceled");
			DownloadHandler.StopDownloads();
		}

		/// <summary>
		/// Execute this method after the application is instantiated
		/// but before it is starting.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void BeforeStart (ApplicationInfo app)
		{
			if (configuration != null) {
				ResetProtectedConfiguration (app);
				SetupNotification (app);
			}

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void BeforeLaunch ()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void SplashCompleted ()
		{
			splashCompleted = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void HandleCancel ()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal virtual void AppStarted (ApplicationInfo app)
		{
			this.HandleApplicationStarted(app);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Launch (ApplicationItem mainMenu)
		{
			if (mainMenu != null) {

				Type appType = mainMenu.ControllerType;

				if (null != appType) {

					BeforeLaunch ();

					worker.StartActivity(appType);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal virtual void InitImageCache (String drawingNumber)
		{

		}

		/// <summary>
		/// Shows the generic Pelvedor splash at startup.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ShowPelveDorSplash (bool shouldTimeOut = false, Action continueWith = null)
		{

		}

		/// <summary>
		/// Shows a user applicaiton splash.
		/// </summary>
		/// <param name="application">Application.</param>
		/// <param name="shouldTimeout">Time out.</param>
		/// <param name="continueWith">Continue with.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ShowSplash (ApplicationInfo application, bool shouldTimeout = false, Action continueWith = null)
		{
		
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void SetupNotification (ApplicationInfo app)
		{
			if (app.SenderId != null)
				this.injectJS("localStorage.onesignalid = " + JsonConvert.SerializeObject(app.SenderId));
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ReadConfig ()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal virtual void ShowStatusBarProgressMessage (int percentage, string message)
		{
			System.Diagnostics.Debug.WriteLine ("{0} : {1}%", message, percentage);
		}

		/// <summary>
		/// Loads a special configuration helper for development scenarios
		/// For final release, a new build needs to be started after removing
		/// the configuration file again.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void ReadSimulatorConfig ()
		{
			if (FileManager.FileExists(SimulatorConfigurationFile))
				SimulatorConfiguration = PropertyBag.FromXml(FileManager.GetAbsoluteFilePath(SimulatorConfigurationFile));
			else
				SimulatorConfiguration = PropertyBag.FromXml(FileManager.GetAbsoluteFilePath(RuntimeProperties.ConfigXMLPath));
		}

		/// <summary>
		/// Starts the application after the incoming drawingNumber
		/// has been checked to have a valid application installed and that
		/// the application is ready to be launched, e.g. there was some user
		/// interaction for a key or consent or an editor environment is opened
		/// </summary>
		/// <param name="drawingNumber">Drawing number.</param>
		/// <param name="force"></param>
		/// <param name="autoRestart"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void StartApplication (String drawingNumber, bool force = false, bool autoRestart = false)
		{

			Task.Factory.StartNew(async () =>
			{
				ApplicationInfo liveApp = await ApplicationService().ApplicationInformation(drawingNumber);

				if (liveApp != null)
					StartApplication(liveApp, force, autoRestart);
				else if (force)
					MyInstance.HandleInvalidDrawingNumber(drawingNumber);
			});
		}



		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void StartApplication (ApplicationInfo application, bool force = false, bool autoRestart = false)
		{

			Debug.WriteLine ("RuntimeBase::StartApplication");
			PropertyBag options = new PropertyBag ();

			if (force)
				options.SetValue ("ForceFullUpdate", "1");

			int updateId = Interlocked.Increment (ref LastUpdateId);

			ThreadPool.QueueUserWorkItem ((object updateid) => {

				MyInstance.ActiveApplication = new ApplicationInfo(application);

				if (MyInstance.configuration != null)
					MyInstance.ResetProtectedConfiguration(MyInstance._active);

				if (!string.IsNullOrEmpty(options.GetValue("ForceFullUpdate")) || !MyInstance._active.HasLocalBuild())
					ApplicationService().ApplicationInformation(MyInstance._active.DrawingNo).ContinueWith(application2 => {

						ApplicationInfo info = application2.Result;

						if (info != null)
							applicationDeploymentService.CompareApp(info).ContinueWith(comparison => {

								comparison.Result.Remote = info;

								if (comparison.Result.Result == CompareResult.Newer) {

									MyInstance.UpdateApplication(autoRestart, true);
									return;
								}

								Workspace workspace = null;

								Task.Factory.StartNew(() => {
									try {
										// first load the file...
										workspace = Workspace.Load(FileManager.GetAbsoluteFilePath(RuntimeProperties.InitializationXMLPath), MyInstance._active);
										FileManager.DeleteFile(FileManager.GetAbsoluteFilePath(RuntimeProperties.BuildZipPath));
										FileManager.DeleteDirectory(FileManager.GetAbsoluteFilePath(RuntimeProperties.AppUpdatePath));
										System.Diagnostics.Debug.WriteLine("Updating workspace from server");
										workspace.Update();
										DownloadHandler.StopDownloads();
									} catch (Exception ex) {
										Debug.WriteLine(ex.ToString());
									}
								}).ContinueWith((result) => {
									if (workspace == null) {
										MyInstance.HandleApplicationLaunchFailed(application, MyInstance.drawingNo);
										return;
									}
									Task.Factory.StartNew(() => {
										try {
											if (workspace.IsValid() == false) {
												Debug.WriteLine("install workspace from backup");
												// the current app is corrupt or has been erased, install the backup
												MyInstance._active.Erase();
												ApplicationInfo backupApp = DownloadHandler.DrawingNameRegistry()[MyInstance.drawingNo];
												new UpdateAppHandler().Update(backupApp, FileManager.GetAbsoluteFilePath(RuntimeProperties.AppUpdatePath)).ContinueWith((obj) => {
													new PackageExtractTaskPa(backupApp.Uri).Execute(FileManager.GetAbsoluteFilePath(RuntimeProperties.AppUpdatePath), backupApp);
													// copy the bundle from the unzipped backup to the bundle folder, and also delete the update folder
													Workspace.MergeAppBundles(workspace, backupApp);
													// first load the file...
													workspace = Workspace.Load(FileManager.GetAbsoluteFilePath(RuntimeProperties.InitializationXMLPath), backupApp);
													FileManager.DeleteDirectory(FileManager.GetAbsoluteFilePath(RuntimeProperties.AppUpdatePath));
													MyInstance.ActiveApplication = backupApp;
												}).Wait();
											}
											// reload the current app, and apply updates...
											(MyInstance._active).Load(workspace, false);
											(MyInstance._active).Update(workspace);
										} catch (Exception ex) {
											Debug.WriteLine(ex.ToString());
											workspace = null;
										}
									}).ContinueWith((t) => {
										if (workspace != null) {
											MyInstance._active.Workspace = workspace;
											MyInstance.HandleApplicationLaunched(MyInstance._active);
										} else {
											MyInstance.HandleApplicationLaunchFailed(application, MyInstance.drawingNo);
										}
									});
								});
							});
					});
				else
					new BuildHandler(MyInstance._active)
					.HashBuild(new ProgressCallback(MyInstance.HandleUpdateProgressChanged), MyInstance._active)
					.ContinueWith(result => {

						if (result.Result.Completion == CompletionStatus.Completed) {

							Workspace workspace = null;
							Task.Factory.StartNew(() => {
								try {
									// first load the file...
									workspace = Workspace.Load(FileManager.GetAbsoluteFilePath(RuntimeProperties.InitializationXMLPath), MyInstance._active);
									// ...then delete the files from bundle
									FileManager.DeleteFile(FileManager.GetAbsoluteFilePath(RuntimeProperties.BuildZipPath));
									FileManager.DeleteDirectory(FileManager.GetAbsoluteFilePath(RuntimeProperties.AppUpdatePath));
								} catch (Exception ex) {
									Debug.WriteLine(ex.ToString());
								}
							}).ContinueWith((nextResult) => {
								if (workspace == null) {
									MyInstance.HandleApplicationLaunchFailed(application, MyInstance.drawingNo);
								} else {
									MyInstance._active.Workspace = workspace;
									MyInstance.HandleApplicationLaunched(MyInstance._active);
								}
							});
						} else {
							options.SetValue("ForceFullUpdate", "1");
							StartApplication(application, true, autoRestart);
						}
					});
			});

		}



		/// <summary>
		/// downloads the new version from the AppStore and
		/// leaves the app
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DownloadNewVersion (String url)
		{
			UIApplication.SharedApplication.OpenUrl (new Uri (url));

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleUpdateProgressChanged (object sender, ProgressEventArgs e)
		{

			// attention! this may be called from an otherwise unsynchronized thread
			// checking for Worker != null in here is an arbitrary hack to adjust load of 
			// startup progress states, to complete display 25% earlier than actual app ready
			// LoadProgress is computed from 2 progress sources, load and download
			// Unfortunately the determination of progress from the runtime side is
			// complex and this progresses faster than we can count
			int percentage = (worker != null ? Math.Min (100, e.Percentage * 4 / 3) : e.Percentage);

			this.ShowStatusBarProgressMessage (percentage, e.Message);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleApplicationCorrupted (ApplicationInfo application, string message = "")
		{
			if (ApplicationCorrupted != null)
				ApplicationCorrupted (application);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleApplicationDidUpdate (ApplicationInfo application)
		{
			if (ApplicationDidUpdate != null)
				ApplicationDidUpdate (application);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleApplicationLaunched (ApplicationInfo application)
		{
			if (ApplicationLaunched != null)
				ApplicationLaunched (application);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleApplicationLaunchFailed (ApplicationInfo application, string error)
		{
			if (ApplicationLaunchFailed != null)
				ApplicationLaunchFailed (application);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleApplicationShouldRestart (ApplicationInfo application)
		{
			if (ApplicationShouldRestart != null)
				ApplicationShouldRestart (application);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleApplicationUpdateFailed (ApplicationInfo application, string error)
		{
			if (ApplicationUpdateFailed != null)
				ApplicationUpdateFailed (application);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleInvalidDrawingNumber (string drawingNumber)
		{
			if (InvalidDrawingNumber != null)
				InvalidDrawingNumber (drawingNumber);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleUnhandledException (object sender, UnhandledExceptionEventArgs e)
		{
			if (OnUnhandledException != null)
				OnUnhandledException (sender, e);
		}

		/// <summary>
		/// In the event of an unhandled exception we try to prevent a crash and dialog telling the user
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleUnobservedTaskException (object sender, UnobservedTaskExceptionEventArgs e)
		{
			System.Diagnostics.Debug.WriteLine ("HandleUnobservedTaskException");
			System.Diagnostics.Debug.WriteLine (e);


			if (e != null && e.Exception != null) {
				ErrorProcessor errorprocessor = new ErrorProcessor ();
				errorprocessor.Process (e.Exception);
			}

			//the preferred way to unobserve a task exception is to use the GetAwaiter() function which returns a TaskAwaiter and then
			//call GetResult() on it.  But since we cant do that as that is inside our library we are just setting to observed and calling
			//GC
			e.SetObserved ();
			GC.Collect ();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleRuntimeDownload (string url)
		{
			if (this.RuntimeDownload != null)
				this.RuntimeDownload (url);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleApplicationDeleted (string drawingNumber)
		{
			if (this.ApplicationDeleted != null)
				this.ApplicationDeleted (drawingNumber);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleUpdateProgressChanged (int percentage, string message)
		{
			HandleUpdateProgressChanged (this, new ProgressEventArgs { Percentage = percentage, Message = message });
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleApplicationStarted (ApplicationInfo application)
		{
			if (this.ApplicationStarted != null)
				this.ApplicationStarted (application);
		}

		/// <summary>
		/// The application and deployment services, looked up on first use.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static Pelvedor.Services.IApplicationService ApplicationService ()
		{
			if (applicationService == null) {
				applicationService = IoC.ServiceLocator.Get<Pelvedor.Services.IApplicationService> ();
				applicationDeploymentService = IoC.ServiceLocator.Get<Pelvedor.Services.IApplicationDeploymentService> ();
			}
			return applicationService;
		}

		/// <summary>
		/// Drops the configuration values of bundle scope (keys ending in '_app'), so an application
		/// does not start with the values of the one before it; '_user' values stay.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ResetProtectedConfiguration (ApplicationInfo app)
		{
			foreach (string key in configuration.Keys.Where (k => k.EndsWith ("_app", StringComparison.Ordinal)).ToList ())
				configuration.Remove (key);
		}

		/// <summary>
		/// Shows the main menu of the updated application.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void UpdateCenterMenu (ApplicationInfo app)
		{
			if (app != null)
				Launch (app.MainMenu);
		}

		/// <summary>
		/// Scripts for the application's web page (e.g. its localStorage settings), in order; the
		/// page runs them when it loads.
		/// </summary>
		protected readonly System.Collections.Generic.List<string> injectedScripts = new System.Collections.Generic.List<string> ();

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void injectJS (string script)
		{
			lock (injectedScripts)
				injectedScripts.Add (script);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void HandleConfigReadError (System.Exception ex)
		{
		
		}
	}
}
