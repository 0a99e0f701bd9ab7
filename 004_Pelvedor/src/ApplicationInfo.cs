using System;
using System.Linq;
using Foundation;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Serialization;
using Pelvedor.DataModel;
using Pelvedor.Scripting;

using Pelvedor.LanguageResource;

namespace Pelvedor
{
	[Serializable, DebuggerDisplay("[{DrawingNo}] {Name} [{IdDbg}]")]
	[Preserve(AllMembers = true)]
	public class ApplicationInfo : AMObject
	{
		#region Static

		/// <summary>
		/// This is a single shared instance, so anything written to it is seen by every caller that
		/// uses Empty.
		/// </summary>
		public static readonly ApplicationInfo Empty = new ApplicationInfo();

		[NonSerialized]
		readonly CmsData cmsData = new CmsData();
		[NonSerialized]
		List<AMDataField> ddFields = new List<AMDataField>();
		[NonSerialized]
		List<AMDataTable> ddTables = new List<AMDataTable>();
		/// <summary>
		/// This field is not marked NonSerialized, unlike its neighbours.
		/// </summary>
		string drawingNumber;

		[NonSerialized]
		ApplicationUser applicationUserInstance;

		[NonSerialized]
		Scope scriptScope;

		public string Name { get; set; }

		/// <summary>
		/// The drawing number that identifies the application on the server.
		/// </summary>
		public string DrawingNumber
		{
			get { return drawingNumber; }
			set { drawingNumber = value; }
		}

		/// <summary>
		/// The id the server gives every publication of the application.
		/// </summary>
		public string ApplicationUuid { get; set; }

		/// <summary>
		/// The client (platform) code the application was published for.
		/// </summary>
		public int ClientIdentification { get; set; }

		/// <summary>
		/// Set when the application was removed from the device; it stays in the list of installed
		/// applications until that list is saved.
		/// </summary>
		public bool IsDeleted { get; set; }

		/// <summary>
		/// When the application is next checked for an update, and how long after a check the next
		/// one is due.
		/// </summary>
		public DateTime NextUpdateCheck { get; set; }

		public TimeSpan NextUpdateCheckInterval { get; set; }

		/// <summary>
		/// The large icon of the application on the server; null when it has none.
		/// </summary>
		public Uri LargeIconUrl { get; set; }

		/// <summary>
		/// How long locked content stays open after it was unlocked.
		/// </summary>
		public TimeSpan ContentUnlockDuration { get; set; }

		public string Description { get; set; }

		public int Version { get; set; }

		public string AppSiteName { get; set; }

		public Guid? UserId { get; set; }

		public string DrawingNo { get; set; }

		public DateTime ModifiedOn { get; set; }

		public DateTime CreatedOn { get; set; }

		public DateTime LastStarted { get; set; }

		public ulong Ticket { get; set; }

		public string Server { get; set; }

		public string Icon { get; set; }

		public string ApplicationUser { get; set; }

		public int AuthorizationLevel { get; set; }

		public long TimeOffsetServer { get; set; }

		public string Splashscreen { get; set; }

		public string TitleImage { get; set; }

		public bool ShowNavigationbar { get; set; }

		public bool ShowTitle { get; set; }

		public string SubTitle { get; set; }

		public ulong StructureModified { get; set; }

		public ulong ContentModified { get; set; }

		public ulong StructureModifiedNew { get; set; }

		public ulong ContentModifiedNew { get; set; }

		public DateTime LatestDeploymentDate { get; set; }

		public bool HasNotification { get; set; }

		public bool IsLoggingEnabled { get; set; }

		public bool IsAnalyticsEnabled { get; set; }

		public int StatusCode { get; set; }

		public int AppType { get; set; }

		public string AppTypeDescription { get; set; }

		public string AppleStatus { get; set; }

		public int AppleStatusValue { get; set; }

		public string GoogleStatus { get; set; }

		public int GoogleStatusValue { get; set; }

		public bool IsDemo { get; set; }

		public bool IsOwner { get; set; }

		public bool IsLive { get; set; }

		public string OwnerName { get; set; }

		public bool DisableAppSharing{ get; set; }

		#endregion

		#region Instance

		[XmlIgnore]
		internal Dictionary<string, AMAction> Actions { get; set; } = new Dictionary<string, AMAction>();

		[XmlIgnore]
		internal CmsData CmsData => cmsData;

		[XmlIgnore]
		internal List<ApplicationItem> Items { get; set; }

		/// <summary>
		/// The folder that holds the installed files of the application, below the installation
		/// path; ends in a path separator.
		/// </summary>
		[XmlIgnore]
		internal string WorkFolder => Services.ContextService.Context.InstallationPath + DrawingNumber + System.IO.Path.DirectorySeparatorChar;

		/// <summary>
		/// The data of the last update package, and the data the running application is built from.
		/// </summary>
		[XmlIgnore]
		internal System.Data.DataSet UpdateData { get; set; }

		[XmlIgnore]
		internal System.Data.DataSet RuntimeData { get; set; }

		/// <summary>
		/// How long loading the application took.
		/// </summary>
		[XmlIgnore]
		internal TimeSpan LoadTime { get; set; }

		#region Helper region

		[XmlIgnore]
		internal ApplicationItem VisualRoot { get; set; }

		[XmlIgnore]
		internal ApplicationItem MainMenu => Items?.FirstOrDefault(item => item.Module == ModuleType.Ui && item.Name == "MainMenu");

		[XmlIgnore]
		internal ApplicationItem AppInfo => Items?.FirstOrDefault(item => item.Module == ModuleType.Ui && item.Name == "AppInfo");

		[XmlIgnore]
		internal ApplicationItem LoyaltyCard => Items?.FirstOrDefault(item => item.Module == ModuleType.Ui && item.Name == "LoayltyCard");

		[XmlIgnore]
		internal ApplicationItem Checkout => Items?.FirstOrDefault(item => item.Module == ModuleType.Ui && item.Name == "Checkout");

		/// <summary>
		/// The cache folder of the application
		/// </summary>
		[XmlIgnore]
		internal string CacheFolder { get; private set; }

		[XmlIgnore]
		internal List<ImageMetaData> PelveDorImages { private get; set; }

		[XmlIgnore]
		internal List<AMDataTable> DataTables
		{
			private get => ddTables;
			set => ddTables = value;
		}

		[XmlIgnore]
		internal List<AMDataField> DataFields
		{
			private get => ddFields;
			set => ddFields = value;
		}

		[XmlIgnore]
		internal ImageList ImageList { get; set; }

		[XmlIgnore]
		internal ApplicationItem PushNotificationWidget { get; set; }

		[XmlIgnore]
		internal ApplicationItem ApplicationWidget { get; set; }

		[XmlIgnore]
		internal List<ApplicationItem> LockContentWidgets { get; set; } = new List<ApplicationItem>();

		[XmlIgnore]
		internal List<ApplicationItem> CustomBuildingBlocks { get; set; } = new List<ApplicationItem>();

		[XmlIgnore]
		internal List<ServiceProvider> ServiceProviders { get; set; } = new List<ServiceProvider>();

		[XmlIgnore]
		internal List<AMWebservice> Webservices { get; set; }

		/// <summary>
		/// The deployment id
		/// </summary>
		public Guid DeploymentId { get; set; }

		[XmlIgnore]
		internal string ImagesCdn { get; set; } = "http://images.example/";

		/// <summary>
		/// Gets a value indicating whether this <see cref="ApplicationInfo"/> update available.
		/// </summary>
		/// <value><c>true</c> if update available; otherwise, <c>false</c>.</value>
		[XmlIgnore]
		internal bool UpdateAvailable { get; set; }

		[XmlIgnore]
		internal bool IsWhiteLabeled
		{
			get
			{
				var checkout = Checkout as Checkout;
				var purchase = checkout?.GiftCard as PurchaseGiftCard;
				return purchase?.WhiteLabelingActive == true;
			}
		}

		[XmlIgnore]
		internal bool IsUserLoginRequired
		{
			get
			{
				var purchaseSetup = Checkout as Checkout;
				var giftCard = purchaseSetup?.GiftCard as PurchaseGiftCard;
				var saveV2 = giftCard?.CommandSaveV2 as CommandSaveV2;
				var option = saveV2?.UserLoginOption;
				return option == AccountOption.Required;

			}
		}

		[XmlIgnore]
		internal bool IsUserLoginEnabled
		{
			get
			{
				var purchaseSetup = Checkout as Checkout;
				var giftCard = purchaseSetup?.GiftCard as PurchaseGiftCard;
				var saveV2 = giftCard?.CommandSaveV2 as CommandSaveV2;
				var option = saveV2?.UserLoginOption;
				return option != AccountOption.Never;

			}
		}

		[XmlIgnore]
		internal bool IsUserRegistrationEnabled
		{
		  get
		  {
			var purchaseSetup = Checkout as Checkout;
			var giftCard = purchaseSetup?.GiftCard as PurchaseGiftCard;
			var saveV2 = giftCard?.CommandSaveV2 as CommandSaveV2;
			var option = saveV2?.UserLoginOption;
			return option != AccountOption.Never;

		  }
		}


		[XmlIgnore]
		internal bool IsChatEnabled
		{
		  get
		  {
			var checkout = Checkout as Checkout;
			return checkout?.IsChatEnabled ?? false;
		  }
		}


		[XmlIgnore]
		internal bool IsGeoBasedPushNotificationEnabled
		{
		  get
		  {
			var checkout = Checkout as Checkout;
			return checkout?.ExchangerImplementation.IsGeoBasedLocalization  ?? false;
		  }
		}

		/// <summary>
		/// The scope is created on first use and then reused for this instance. It is not
		/// serialized, so a deserialized instance gets a new root scope.
		/// </summary>
		[XmlIgnore]
		internal Scope ScriptScope => scriptScope ?? (scriptScope = Scope.CreateRootScope());

		[XmlIgnore]
		internal ApplicationUser ApplicationUserInstance
		{
			get
			{
				if (applicationUserInstance != null)
					return applicationUserInstance;

				if (UserId == null)
					return DataModel.ApplicationUser.CreateNull();

				applicationUserInstance = DataModel.ApplicationUser.FromStorage(UserId.Value);
				return applicationUserInstance;
			}
			set { applicationUserInstance = value; }
		}

		[XmlIgnore]
		internal string DefaultLanguage { get; set; } = LanguageResources.Localizable.Language;

		[XmlIgnore]
		internal bool OpenEverythingInExternalBrowser { get; set; }

		#endregion

		public ApplicationInfo()
		{

		}

		public ApplicationInfo(Guid id, string name, string description, int version)
		{
			Name = name;
			Description = description;
			Version = version;
			// The "N" format gives 32 hex digits with no hyphens, so the same id always produces
			// the same DrawingNo.
			DrawingNo = id.ToString("N");
		}

		/// <summary>
		/// Reference-typed members such as cmsData, the field and table lists, Actions, Items and
		/// the widget lists are shared with the source, not cloned. Changing a list through one
		/// instance shows in the other.
		/// </summary>
		public ApplicationInfo(ApplicationInfo other)
		{
			drawingNumber = other.drawingNumber;
			applicationUserInstance = other.applicationUserInstance;
			cmsData = other.cmsData;
			ddFields = other.ddFields;
			ddTables = other.ddTables;
			Actions = other.Actions;
			Items = other.Items;

			Name = other.Name;
			Description = other.Description;
			Version = other.Version;
			AppSiteName = other.AppSiteName;
			Ticket = other.Ticket;
			Server = other.Server;
			Icon = other.Icon;
			ApplicationUser = other.ApplicationUser;
			AuthorizationLevel = other.AuthorizationLevel;
			TimeOffsetServer = other.TimeOffsetServer;
			Splashscreen = other.Splashscreen;
			TitleImage = other.TitleImage;
			ShowNavigationbar = other.ShowNavigationbar;
			ShowTitle = other.ShowTitle;
			SubTitle = other.SubTitle;
			StructureModified = other.StructureModified;
			ContentModified = other.ContentModified;
			StructureModifiedNew = other.StructureModifiedNew;
			ContentModifiedNew = other.ContentModifiedNew;
			HasNotification = other.HasNotification;
			IsLoggingEnabled = other.IsLoggingEnabled;
			IsAnalyticsEnabled = other.IsAnalyticsEnabled;
			StatusCode = other.StatusCode;
			AppType = other.AppType;
			AppTypeDescription = other.AppTypeDescription;
			AppleStatus = other.AppleStatus;
			AppleStatusValue = other.AppleStatusValue;
			GoogleStatus = other.GoogleStatus;
			GoogleStatusValue = other.GoogleStatusValue;
			IsDemo = other.IsDemo;
			IsOwner = other.IsOwner;
			IsLive = other.IsLive;
			OwnerName = other.OwnerName;
			DisableAppSharing = other.DisableAppSharing;
			VisualRoot = other.VisualRoot;
			CacheFolder = other.CacheFolder;
			PelveDorImages = other.PelveDorImages;
			ImageList = other.ImageList;
			PushNotificationWidget = other.PushNotificationWidget;
			ApplicationWidget = other.ApplicationWidget;
			LockContentWidgets = other.LockContentWidgets;
			CustomBuildingBlocks = other.CustomBuildingBlocks;
			ServiceProviders = other.ServiceProviders;
			Webservices = other.Webservices;
			ImagesCdn = other.ImagesCdn;
			UpdateAvailable = other.UpdateAvailable;
			DefaultLanguage = other.DefaultLanguage;
			DynamicSplashScreenOne = other.DynamicSplashScreenOne;
			DynamicSplashScreenTwo = other.DynamicSplashScreenTwo;
			DynamicSplashScreenThree = other.DynamicSplashScreenThree;
			DynamicSplashScreenFour = other.DynamicSplashScreenFour;
			DynamicSplashScreenFive = other.DynamicSplashScreenFive;
		}


		/// <summary>
		/// Items must be set before calling; after Clear or ClearUserData it is null and this
		/// throws NullReferenceException. Every item with a matching id is removed, so duplicates
		/// all go.
		/// </summary>
		internal void RemoveById(Guid id)
		{
			Items.RemoveAll(item => item.Id == id);
		}

		/// <summary>
		/// This drops only user-dependent content. Clear also resets load time, server offset, the
		/// update flag and the visual root.
		/// </summary>
		internal void ClearUserData()
		{
			PelveDorImages = null;
			Actions = null;
			Items = null;
		}

		internal void Clear()
		{
			PelveDorImages = null;
			Actions = null;
			Items = null;
			LoadTime = TimeSpan.Zero;
			TimeOffsetServer = 0;
			UpdateAvailable = false;
			VisualRoot = null;
		}

		/// <summary>
		/// The first list stored under an alias is kept and later lists with the same alias are
		/// ignored. A null list, or a missing Lists dictionary, goes straight to AddAltering
		/// without the lookup.
		/// </summary>
		internal void AddCmsList(CMSList list)
		{
			CMSList existingList;
			if (list == null || cmsData.Lists == null || !cmsData.Lists.TryGetValue(list.Alias, out existingList))
				cmsData.AddAltering(list);
		}

		/// <summary>
		/// Nothing happens when Items is null.
		/// </summary>
		internal void Invalidate()
		{
			Items?.ForEach(i => i.Invalidate());
		}

		/// <summary>
		/// User data is cleared before the cached user is dropped, so nothing built for the
		/// previous user stays alongside the next one.
		/// </summary>
		internal void ResetApplicationUserInstance()
		{
			//clear user dependant data
			ClearUserData();
			ApplicationUserInstance = null;

		}
		#endregion

        [ObsoleteAttribute("The animating splash screen images have been replaced with one single movie file.")]
		public string DynamicSplashScreenOne { get; set; }

        [ObsoleteAttribute("The animating splash screen images have been replaced with one single movie file.")]
        public string DynamicSplashScreenTwo { get; set; }

        [ObsoleteAttribute("The animating splash screen images have been replaced with one single movie file.")]
        public string DynamicSplashScreenThree { get; set; }

        [ObsoleteAttribute("The animating splash screen images have been replaced with one single movie file.")]
        public string DynamicSplashScreenFour { get; set; }

        [ObsoleteAttribute("The animating splash screen images have been replaced with one single movie file.")]
        public string DynamicSplashScreenFive { get; set; }
	}
}
