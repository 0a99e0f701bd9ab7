/*
 * Runs one app's client side. The constructor wires up the service client, the usage service and
 * the login manager, sets the URL templates and loads RuntimeInfo from a JSON file. It then stores
 * the instance in the static Backbone, which static members such as SwitchEnvironment act on.
 * PrepareApplication can unpack DreamApp on a worker thread, then polls until DreamApp's design
 * and content data hold tables. SynchData rewrites an encrypted table in the application folder in
 * place. StartTask runs BootLoader workers, and whenever one of them finishes, every tracked
 * worker is cancelled. DataTagManager and FavoriteData set boolean tag fields on AMObject
 * instances.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Timers;
using Pelvedor.DataModel;
using Pelvedor.Services;

namespace Pelvedor{
	internal partial class MitaDexManager {
		public const string WIZARD_DATATABLE_IN = "WizardIn";
		public const string WIZARD_DATATABLE_OUT = "WizardOut";
		internal const string NullReference = "Object reference not set to an instance of an object.";

		internal static string DESIGNER_DATA = "resources/data/designerdata.xml";
		internal static string TRANSLATION_DATA = "resources/data/Translations.xml";
		internal static readonly string PUSHBERICHTEN = "resources/data/pushnotifications.bin";
		internal static readonly string APP_LIKES = "resources/data/appLikes.bin";

		/// <summary>
		/// Each read asks DataFolderService again, unlike APP_INITIAL and RUNTIME_INFO, which are
		/// resolved once when the class is first used.
		/// </summary>
		internal static string INSTALLED_APPS_STORE {
			get {
				return DataFolderService.GetDatafilePath("installed");
			}
		}

		internal static string APP_DATA {
			get {
				return DataFolderService.GetDatafilePath("app");
			}
		}
		internal static string APP_UPDATE {
			get {
				return DataFolderService.GetDatafilePath("update");
			}
		}
		internal static string MY_APPS_DATA {
			get {
				return DataFolderService.GetDatafilePath("applications");
			}
		}
		static private readonly string APP_INITIAL = DataFolderService.GetDatafilePath("initial");

		static private readonly string RUNTIME_INFO = DataFolderService.GetDatafilePath("runtimeInfo");
		static readonly string SHELL_PWD = null;

		/// <summary>
		/// Key given to CoffeeEncryption for every table SynchData reads and writes back, so files
		/// written with one key are later read with whatever key is set here.
		/// </summary>
		static readonly string PRIMARYKEY = "PRIMARY_KEY_PLACEHOLDER";

		LoginManager loginManager;
		RuntimeInfo runtimeInfo;
		System.Threading.Thread preparator;

		public MitaDexManager(IPelvedorService service,IPelvedorUsageService usage,string url,ApplicationInfo app = null) {
			try{
				// Allows up to 30 concurrent HTTP connections per host; a failure here is ignored,
				// so setup continues.
				ServicePointManager.DefaultConnectionLimit = 30;

			}catch(Exception ex){
			}
			// Any exception in the steps below is logged and the remaining steps are skipped. For
			// example, a null app makes DreamApp.Name throw at the ExceptionHandler line, so
			// classes are not registered and folders are not created.
			try{
				DreamApp = app;
				// Backbone points at the newest manager, so a second construction redirects every
				// static member to it.
				Backbone = this;
				this.client = service;
				// A null url keeps the Url the service already has.
				this.client.Url  = url == null ? service.Url : url;
				this.usageService = usage;
				this.loginManager = new LoginManager(service);

				// These are format templates whose {0} is filled in later.
				BaseUrl = "http://{0}.app";
				ServiceUrl = "{0}/api/v3";
				ServerType = "";
				UsageServiceUrl  = "{0}/";
				// Static, so each construction resets it for all managers.
				NextUpdateCheckInterval = TimeSpan.FromDays(1);
				LoadRuntimeInfo();
				string server = UsageServiceUrl;


				// UsageServiceUrl "{0}/" with DreamApp.Name "shop" gives "shop/"; the invariant
				// culture keeps the result independent of the device locale.
				ExceptionHandler.PelvedorServerURL = string.Format(System.Globalization.CultureInfo.InvariantCulture, UsageServiceUrl, DreamApp.Name);

				UpdateUrl = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}/checkversion/index.json", server);
				this.RegisterClasses();
				this.CreateDataFolders();

				new Foundation_Manager().Init();


			}catch(Exception ex){
				Log.LogError("Damm,hele grote shit.",ex);
			}
		}

		public ApplicationInfo DreamApp {
			get;
			set;
		}

		/// <summary>
		/// The manager made last; the static members work on it.
		/// </summary>
		internal static MitaDexManager Backbone {
			get;
			private set;
		}

		DesignerManager DesignerManager {
			get;
		}

		internal string BaseUrl {
			get;
			set;
		}
		internal string ServiceUrl {
			get;
			set;
		}
		internal string ServerType {
			get;
			set;
		}
		internal string UsageServiceUrl {
			get;
			set;
		}
		internal static TimeSpan NextUpdateCheckInterval {
			get;
			set;
		}
		internal string UpdateUrl {
			get;
			set;
		}
		internal string UsageUrl {
			get;
			set;
		}
		internal string WebDesignerUrl {
			get;
			set;
		}
		internal string ImageUrl {
			get;
			set;
		}
		internal string DocumentsUrl {
			get;
			set;
		}
		internal string OAuthUrl {
			get;
			set;
		}
		internal string AppDownloadUrl {
			get;
			set;
		}
		internal string DownloadUrlForApp {
			get;
		}
		internal string PrivacyPolicyURL {
			get;
		}
		internal string LiveViewUrl {
			get;
			set;
		}
		internal string ServiceProviderUrl {
			get;
			set;
		}
		internal string LiveServiceUrl {
			get;
			set;
		}
		internal string ApiUrl {
			get;
			set;
		}
		internal IPelvedorUsageService UsageService {
			get {
				return usageService;
			}
		}

		/// <summary>
		/// Resolved by Initialize from IoC.ServiceLocator and null until then.
		/// </summary>
		Services.IApplicationUpdateService applicationUpdateService;
		Services.IApplicationDeploymentService applicationDeploymentService;
		Services.IApplicationService applicationService;
		Services.ICMSDataService cmsDataService;
		internal LoginManager LoginManager {
			get {
				return loginManager;
			}
		}
		internal RuntimeInfo RuntimeInfo {
			get {
				return runtimeInfo;
			}
			set {
				runtimeInfo = value;
			}
		}

		/// <summary>
		/// Created by the first StartTask call.
		/// </summary>
		List<BootLoader> tasks = null;
		long memoryUsed = 0;
		Pelvedor.PulseTimer memoryWatch;

		private void Initialize(){
			applicationUpdateService = IoC.ServiceLocator.Get<Services.IApplicationUpdateService>();
			applicationDeploymentService   = IoC.ServiceLocator.Get<Services.IApplicationDeploymentService>();
			applicationService = IoC.ServiceLocator.Get<Services.IApplicationService>();
			cmsDataService = IoC.ServiceLocator.Get<Services.ICMSDataService>();
		}

		private void HandleCurrentApplicationItemChanged(object sender,ApplicationItemChangedEventArgs e){
			// The new item is written into DreamApp first, whatever property changed.
			this.DreamApp.WriteProperty(e.NewApplicationItem);

			var item = e.NewApplicationItem;
			// Only a design change for the same drawing number replaces
			// DreamApp.applicationDesign; designs of other drawings are ignored.
			if(e.PropertyName == "applicationDesign" && item!=null ){
				if(item.DrawingNumber == DreamApp.DrawingNumber){ 
					DreamApp.applicationDesign = item;
				}

			}

		}

		 
		private void HandleCurrentApplicationChanged(object sender,ApplicationChangedEventArgs e){
			Log.Info("Switch application {0}", e.NewApplication.Name);
		}


		void PrepareApplication(object userinfo){
			Services.ApplicationChachingService service = null;
			try {
				// Only a boxed int above zero in userinfo makes it unpack DreamApp on its own
				// thread and wait; any other value skips that step.
				int WaitForCompletion = 0;
				if(userinfo is int){
					WaitForCompletion = (int) userinfo;
				}
				service = new Services.ApplicationChachingService();
				if(WaitForCompletion > 0){
					var threads = new List<Thread>();
					var tuple = new System.Tuple<ApplicationInfo, Services.ApplicationChachingService>( DreamApp, service);
					var thread = new Thread(new ParameterizedThreadStart(UnpackApplication));
					threads.Add( thread);
					thread.Start(tuple);
					// Polls every 500 ms at most 120 times, so the wait ends after about 60
					// seconds even if unpacking is still running; the thread itself is not
					// stopped.
					for(var i=0;i< 120;i++) 
					{ 
						if(thread.ThreadState == System.Threading.ThreadState.Stopped) {
							break;
						}
						Thread.Sleep(500);

					}
				}
				// At -2 or below the readiness wait is skipped.
				if(DreamApp.InstalledVersion<=-2){

				} else {

					// DreamApp is read once, so this loop does not see a later replacement of
					// DreamApp.
					var completedApplication = DreamApp;
					var packageFolder = DataFolderService.GetFolder("application");

					for (var i=0;i< 120;i++) 
					{ 
						if(completedApplication == null) {
							break;
						}
						// Ready means both data sets exist and each holds at least one table;
						// otherwise it waits at most another 60 seconds.
						if(completedApplication.designData != null &&
							completedApplication.contentData != null && 
							completedApplication.designData.Tables.Count > 0 &&
							completedApplication.contentData.Tables.Count > 0
						) {
							break;
						}
						Thread.Sleep(500);

					}
				}

			} catch (Exception ex) {
				// Only the message is logged, not the stack trace.
				Log.Error(ex.Message);
			}
		}
		public void SaveTheme(string theme) {
		}

		internal static void SwitchEnvironment( AMEnvironmentItem env)
		{
			env.IsCurrent=true;
			// Requires Backbone to exist. When both URLs are set, ServiceUrl wins: BaseUrl "a" and
			// ServiceUrl "b" leave both ApiUrl and BaseUrl at "b".
			if(env.BaseUrl !=null)Backbone.ApiUrl = Backbone.BaseUrl = env.BaseUrl;
			if(env.ServiceUrl !=null)
				Backbone.ApiUrl = Backbone.BaseUrl = env.ServiceUrl;
			// Cached files came from the previous server, so they are dropped after the
			// environment list is saved.
			new AMEnvironmentStore().SaveItems();
			Backbone.ResetCache();
		}
		private void buildUrls(string serviceurl)
		{
		}

		/// <summary>
		/// Drops what was loaded from the server in use: the cached application files and the
		/// application's design and content.
		/// </summary>
		internal void ResetCache() {
			// Directory.GetFiles without a search option lists only the top level, so subfolders
			// and their files stay.
			foreach(var file in Directory.GetFiles(DataFolderService.GetFolder("application"))) {
				File.Delete(file);
			}
			if(DreamApp != null) {
				DreamApp.designData = null;
				DreamApp.contentData = null;
			}
		}
		void LoadRuntimeInfo() {
			try {
				// A missing file leaves RuntimeInfo as it was; a read or parse error is logged,
				// not thrown.
				if(File.Exists(RUNTIME_INFO)) {
					string content = File.ReadAllText(RUNTIME_INFO);
					RuntimeInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<RuntimeInfo>(content);


				}
			} catch(Exception ex) {
				Log.Error(ex);
			}
		}
		internal void SaveRuntimeInfo() {
			// Unlike loading, write errors here reach the caller; a null RuntimeInfo writes
			// nothing and leaves any old file in place.
			if(RuntimeInfo != null) {
				File.WriteAllText(RUNTIME_INFO, Newtonsoft.Json.JsonConvert.SerializeObject(RuntimeInfo));
			}
		}


		/// <summary>
		/// Progress callback that ignores both the percentage and the message.
		/// </summary>
		internal static void NullProgress(int perc, String msg) { }


		private void SynchData(
			System.Data.DataSet update,
			ApplicationInfo app,
			string table,
			string datastore = null,
			Action<System.Data.DataTable> afterUpdate = null)
		{

			// For example, table "news" reads and writes "news.xml" in the application folder.
			if (datastore == null)
			{
				datastore = table + ".xml";
			}

			var crypto = new CoffeeEncryption(PRIMARYKEY);

			System.Data.DataTable data =
				Pelvedor.DataModel.DataModelStore.GetDataTable(
					System.IO.Path.Combine(
						DataFolderService.GetFolder("application"),
						datastore), crypto);

			// When the table fails to load, the result is null and nothing is written back.
			if (data != null)
			{
				// afterUpdate sees the loaded rows before the column copying below, and only when
				// an update set is given.
				if (update != null)
				{
					if (afterUpdate != null)
					{
						afterUpdate(data);
					}

				}

				foreach (DataRow dr in data.Rows)
				{
					foreach (DataColumn dc in data.Columns)
					{
						// Stores each id as its string form.
						if (dc.ColumnName == "id")
						{
							dr[dc] = dr[dc].ToString();
						}
						// Copies the value to the column named without the prefix, e.g.
						// "tags_favorite" into "favorite"; SetField needs that column to exist in
						// the table.
						if (
							dc.ColumnName.StartsWith("tags_", StringComparison.InvariantCultureIgnoreCase))
						{
							dr.SetField(dc.ColumnName.Substring(5), dr[dc]);
						}
						// An alias column is copied to the name COLUMN_MAP gives it, and the alias
						// column itself is kept.
						if(dc.ColumnName.In(DWFieldConvertor.ALIAS_COLUMNS)){
							dr.SetField(DWFieldConvertor.COLUMN_MAP[dc.ColumnName], dr[dc]);
						}

					}
				}

				// Written back to the same file with the same key, replacing what was read.
				Pelvedor.DataModel.DataModelStore.SaveEncryptedDataTable(data, System.IO.Path.Combine(DataFolderService.GetFolder("application"), datastore), crypto);
			}
		}
		internal void SaveEncryptedDataTable(System.Data.DataTable dt, string fileName,CoffeeEncryption crypto, ApplicationInfo app = null) {

		}

		internal void SaveEncryptedDataSet(System.Data.DataSet ds, string fileName,CoffeeEncryption crypto, ApplicationInfo app = null) {

		}

		/// <summary>
		/// The returned paths are discarded; only the calls are made.
		/// </summary>
		void CreateDataFolders() {
			DataFolderService.GetFolder("application");
			DataFolderService.GetFolder("data");
		}

		static bool didRegisterClasses;
		void RegisterClasses() {
			MitaDexManager.didRegisterClasses = true;
		}

		private long logSentTimestamp = 0;
		public void SaveLogs() {
			// Ticks are 100 ns, so 350000000000 is 35,000 seconds, about 9 h 43 min. The first
			// call always saves because the timestamp starts at 0.
			if(DateTime.UtcNow.Ticks - logSentTimestamp > 350000000000) {
				Log.SaveLogs();
				logSentTimestamp = DateTime.UtcNow.Ticks;
			}

		}

		/// <summary>
		/// Unpacks DreamApp with a fresh caching service.
		/// </summary>
		internal void UnpackApplication() {
			this.UnpackApplication(null);

		}

		/// <summary>
		/// The state is the tuple PrepareApplication passes (application and caching service);
		/// without one DreamApp is unpacked with a new caching service.
		/// </summary>
		void UnpackApplication(object state) {
			// Any state that is not this tuple counts as absent.
			var job = state as System.Tuple<ApplicationInfo, Services.ApplicationChachingService>;
			var application = job != null ? job.Item1 : DreamApp;
			var service = job != null && job.Item2 != null ? job.Item2 : new Services.ApplicationChachingService();
			// With no application there is nothing to unpack; it returns without logging.
			if(application == null) {
				return;
			}
			// Unpack errors are logged, not rethrown, so a thread running this ends normally and
			// PrepareApplication's wait can stop early.
			try {
				service.Unpack(application);
			} catch(Exception ex) {
				Log.LogError("UnpackApplication", ex);
			}
		}

		IPelvedorService client;
		IPelvedorUsageService usageService;

		internal void RegisterPushnotification(string deviceToken) {
			// A null or empty token sends nothing.
			if(string.IsNullOrEmpty(deviceToken) == false) {
				InitialData init = new InitialData();
				init.Version = "ios/5";
				// Version and AMDeviceId are fixed; only the token and the vendor identifier
				// differ between devices.
				init.DeviceToken = deviceToken;
				init.AMDeviceId = "pelvedor";
				init.Identifier = UIKit.UIDevice.CurrentDevice.IdentifierForVendor.AsString();
				new PushNotificationService().AssignDevice(init);
			}
		}
		internal void RegisterDeviceForUser(ApplicationInfo application) {
			// Sends nothing unless LoginManager reports a logged-in user.
			if(LoginManager.IsLoggedIn) {
				new PushNotificationService().AssignDeviceToUser(new UserInfo() {
				});
			}
		}

		internal void EnsureRegistration() {
			// Needs DreamApp set; a null result or a null application list is skipped.
			PublisherData result = new PushNotificationService().GetInitialData(DreamApp.Name);
			if(result != null) {
				if(result.applications != null) {
					foreach(var app in result.applications) {
						try {
							// Unescapes slashes, e.g. a\/b becomes a/b. A failing entry, such as
							// one with no URL, is logged and the loop goes on.
							app.downLoadUrl = app.downLoadUrl.Replace("\\/", "/");
						} catch(Exception ex) {
							Log.Error("SaveLogs", ex.Message);
						}
					}
				}
			}
		}
		internal void GetPushMessages() {
		}



		internal void StartTask(BootLoader.WorkActionDelegate task, object taskData = null, Action onCompletion = null, int WaitForCompletion = 1,int DelayStart=0) {
			if(tasks == null) {
				tasks =new  List<BootLoader>();
			}
			// Each runner is tracked in tasks so that a later completion or KillTasks can cancel
			// it.
			var runner = new BootLoader { WorkAction = task };
			tasks.Add(runner);
			EventHandler<CompletedEventArgs> onFinished = null;
			// Runs when this runner completes. It logs the runner's error, runs onCompletion with
			// any exception logged, then cancels and removes every tracked worker, including
			// workers started by other StartTask calls.
			onFinished = (object sender, CompletedEventArgs e) => {
				if(e.Error != null) {
					Log.Error("StartTask", e.Error.Message);
				}
				if(onCompletion != null) {
					try {
						onCompletion();
					} catch(Exception ex) {
						Log.LogError("OnCompletion", ex);
					}

				}
				try {
					if(tasks != null) {						
						// Iterates over a copy because Remove changes tasks during the loop.
						tasks.ToList().ForEach((BootLoader worker) => {

							worker.Cancel();
							tasks.Remove(worker);

						});
					}
				} catch(Exception ex2) {
					Log.LogError("KillWorkers", ex2);
				}
			};
			runner.Completed += onFinished;
			runner.DelayToStart = DelayStart;
			runner.Start(taskData);
			// Each unit of WaitForCompletion is 1200 one-second polls, so the default of 1 blocks
			// the caller for up to 20 minutes; zero or less returns at once.
			if(WaitForCompletion > 0) { 
				WaitForCompletion = WaitForCompletion * 1200;
				for(var i = 0; i < WaitForCompletion; i++) {
					if(runner.WasCompleted) {
						break;
					}
					Thread.Sleep(1000);
				}
			}
		}

		internal void KillTasks() {
			// Cancels every tracked worker but leaves them in tasks.
			tasks.ForEach(task => task.Cancel());
		}
	}
	static class DataTagManager {

		/// <summary>
		/// Tag names that serve as field names on AMObject.
		/// </summary>
		public struct Types {
			public static readonly string Favorite = "favorite";
			public static readonly string Shaken = "shaken";
		}
		static bool DataChanged;
		internal static bool IsDataChanged {
			get;
		}

		static CMSList TagList {
			get;
		}
		/// <summary>
		/// A null or empty value does nothing. Any other value calls SetTag with true, and the
		/// value text is not passed on.
		/// </summary>
		internal static void SetTagWithValue(Pelvedor.DataModel.AMObject obj, string tag, string value) {
			if(string.IsNullOrEmpty(value)){
				return;
			}
			SetTag(obj, true, tag);

		}

		internal static void SetTag(Pelvedor.DataModel.AMObject obj, bool value, string tag) {


		}
		internal static void MarkAs(Pelvedor.DataModel.AMObject instance, string tag) {
			// Sets the field named by the tag to true; UnmarkAs sets it to false.
			instance.SetField(tag, true);
		}
		internal static void UnmarkAs(Pelvedor.DataModel.AMObject instance, string tag) {
			instance.SetField(tag, false);
		}
	}
	/// <summary>
	/// Shorthands that apply the favorite tag through DataTagManager.
	/// </summary>
	static class FavoriteData {



		internal static void SetFavorite(Pelvedor.DataModel.AMObject obj, bool value) {

			DataTagManager.SetTag(obj, value, DataTagManager.Types.Favorite);

		}
		internal static void MarkAsFavorite(Pelvedor.DataModel.AMObject instance) {
			DataTagManager.MarkAs(instance, DataTagManager.Types.Favorite);
		}
		internal static void UnmarkAsFavorite(Pelvedor.DataModel.AMObject instance) {
			DataTagManager.UnmarkAs(instance, DataTagManager.Types.Favorite);
		}
	}
}
