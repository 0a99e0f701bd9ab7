using System;
using System.Linq;
using Foundation;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Linq;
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

		/// <summary>
		/// The application in front, as the application service keeps it; null before one is loaded.
		/// </summary>
		internal static ApplicationInfo Current
		{
			get
			{
				var applicationService = IoC.ServiceLocator.Get<Services.IApplicationService>();
				return applicationService != null ? applicationService.CurrentApplication : null;
			}
		}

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
		[XmlIgnore]
		public Uri LargeIconUrl { get; set; }

		/// <summary>
		/// LargeIconUrl as text, the form it is saved in with the installed applications (a Uri
		/// cannot be written by the XmlSerializer).
		/// </summary>
		[XmlElement("LargeIconUrl")]
		public string LargeIconUrlText
		{
			get { return LargeIconUrl == null ? null : LargeIconUrl.ToString(); }
			set { LargeIconUrl = string.IsNullOrEmpty(value) ? null : new Uri(value, UriKind.RelativeOrAbsolute); }
		}

		/// <summary>
		/// How long locked content stays open after it was unlocked.
		/// </summary>
		public TimeSpan ContentUnlockDuration { get; set; }

		public string Description { get; set; }

		/// <summary>
		/// The copyright line of the application, shown as its subtitle.
		/// </summary>
		public string Copyright { get; set; }

		public int Version { get; set; }

		public string AppSiteName { get; set; }

		public Guid? UserId { get; set; }

		/// <summary>
		/// The account types (e.g. CUSTOMER) the application lets in; empty: every type.
		/// </summary>
		public string[] AccessibleRoles { get; set; } = new string[0];

		/// <summary>
		/// The id of the tenant's application at the portal.
		/// </summary>
		public Guid TenantApplicationId { get; set; }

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

		/// <summary>
		/// The id the application's push notifications are sent under; null when it has none.
		/// </summary>
		public string SenderId { get; set; }

		/// <summary>
		/// The address of the application's package on the server.
		/// </summary>
		public string Uri { get; set; }

		#endregion

		#region Instance

		[XmlIgnore]
		internal Dictionary<string, AMAction> Actions { get; set; } = new Dictionary<string, AMAction>();

		/// <summary>
		/// The app's standard actions followed by its own.
		/// </summary>
		[XmlIgnore]
		internal IEnumerable<AMAction> AllActions
		{
			get { return ActionList.StaticActions.Concat(Actions != null ? Actions.Values : Enumerable.Empty<AMAction>()); }
		}

		/// <summary>
		/// The items marked searchable; null when the app has none.
		/// </summary>
		[XmlIgnore]
		internal List<ApplicationItem> SearchableItems
		{
			get
			{
				var found = Items != null ? Items.FindAll(item => string.Equals(item[Environment.PropertyDefinitions.DataList.Constants.IsSearchable], "true", StringComparison.OrdinalIgnoreCase)) : null;
				return found != null && found.Count > 0 ? found : null;
			}
		}

		[XmlIgnore]
		internal CmsData CmsData => cmsData;

		[XmlIgnore]
		internal List<ApplicationItem> Items { get; set; }

		/// <summary>
		/// The application's items (Items; none when it has none).
		/// </summary>
		internal List<ApplicationItem> ApplicationItems { get { return Items ?? new List<ApplicationItem>(); } }

		/// <summary>
		/// The items the application knows (ApplicationItems).
		/// </summary>
		internal List<ApplicationItem> KnownItems { get { return ApplicationItems; } }

		/// <summary>
		/// The feature providers of the application, prepared: one new instance of every concrete
		/// provider class that can be made without arguments and whose FeatureProvider attributes
		/// name a block (a widget's PelvedorID) that one of the application's items uses.
		/// </summary>
		internal List<IFeatureProvider> GetFeatures()
		{
			var blocks = new HashSet<Guid>((Items ?? new List<ApplicationItem>())
				.Select(item => item.ControllerType)
				.Where(type => type != null)
				.SelectMany(type => type.GetCustomAttributes(typeof(PelvedorIDAttribute), false).Cast<PelvedorIDAttribute>())
				.Select(id => id.ID));
			var features = typeof(IFeatureProvider).Assembly.GetTypes()
				.Where(t => typeof(IFeatureProvider).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters
					&& t.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					&& t.GetCustomAttributes(typeof(System.FeatureProviderAttribute), false).Cast<System.FeatureProviderAttribute>()
						.Any(feature => { Guid block; return Guid.TryParse(feature.Block, out block) && blocks.Contains(block); }))
				.Select(t => (IFeatureProvider)Activator.CreateInstance(t, true))
				.ToList();
			features.ForEach(feature => feature.Prepare());
			return features;
		}

		List<Services.ApplicationUserAccountLoginProvider> loginProviders = new List<Services.ApplicationUserAccountLoginProvider>();

		/// <summary>
		/// The external login providers of the application; each read gets its own copy.
		/// </summary>
		[XmlIgnore]
		internal List<Services.ApplicationUserAccountLoginProvider> CurrentApplicationUserAccountLoginProvider
		{
			get { return new List<Services.ApplicationUserAccountLoginProvider>(loginProviders); }
			set { loginProviders = value ?? new List<Services.ApplicationUserAccountLoginProvider>(); }
		}

		/// <summary>
		/// How a user of the application who forgot the password gets back in.
		/// </summary>
		[XmlIgnore]
		internal ApplicationUserPasswordRecoveryType ApplicationUserPasswordRecoveryType { get; set; }

		/// <summary>
		/// The folder that holds the installed files of the application, below the installation
		/// path; ends in a path separator.
		/// </summary>
		[XmlIgnore]
		internal string WorkFolder => Services.ContextService.Context.InstallationPath + DrawingNumber + System.IO.Path.DirectorySeparatorChar;

		/// <summary>
		/// The file in the work folder that defines the application's settings and pages.
		/// </summary>
		internal const string DefinitionFileName = "application.xml";

		[NonSerialized]
		List<ApplicationItem> pages;

		[NonSerialized]
		Dictionary<string, string> settings;

		/// <summary>
		/// The pages of the application, in order, read from its definition file; each page holds
		/// the items shown on it. Reading them also fills Items.
		/// </summary>
		[XmlIgnore]
		internal List<ApplicationItem> Pages
		{
			get
			{
				if (pages == null)
					LoadDefinition();
				return pages;
			}
		}

		/// <summary>
		/// The application's settings from its definition file, by name.
		/// </summary>
		[XmlIgnore]
		internal Dictionary<string, string> Settings
		{
			get
			{
				if (settings == null)
					LoadDefinition();
				return settings;
			}
		}

		/// <summary>
		/// The services the application brings, from its definition file (its extension events).
		/// </summary>
		[XmlIgnore]
		internal ApplicationServices AppServices
		{
			get
			{
				if (pages == null)
					LoadDefinition();
				return appServices;
			}
		}

		[NonSerialized]
		ApplicationServices appServices;

		/// <summary>
		/// The application's logic from its definition file, as the logic engine reads it; null when
		/// the application has none.
		/// </summary>
		[XmlIgnore]
		internal string Logic
		{
			get
			{
				if (pages == null)
					LoadDefinition();
				return logic;
			}
			private set { logic = value; }
		}

		[NonSerialized]
		string logic;

		/// <summary>
		/// The application's own theme from its definition file (Colors, Fonts, Images ... as an
		/// item's theme, as ThemeBase reads them); null when it has none.
		/// </summary>
		[XmlIgnore]
		internal string Theme
		{
			get
			{
				if (pages == null)
					LoadDefinition();
				return theme;
			}
		}

		[NonSerialized]
		string theme;

		[XmlIgnore]
		internal string AppId => DrawingNumber;

		/// <summary>
		/// The configuration of the application's authorization parameters: their values by name,
		/// as the application's settings hold them.
		/// </summary>
		internal Dictionary<string, string> getAuthorizationConfiguration() => Settings;

		[XmlIgnore]
		internal string AppInternalId => Settings.ContainsKey("AppInternalId") ? Settings["AppInternalId"] : null;

		void LoadDefinition()
		{
			var file = System.IO.Path.Combine(WorkFolder, DefinitionFileName);
			var loadedPages = new List<ApplicationItem>();
			var loadedSettings = new Dictionary<string, string>();
			var items = new List<ApplicationItem>();
			var root = System.IO.File.Exists(file) ? System.Xml.Linq.XDocument.Load(file).Root : null;
			if (root != null)
			{
				foreach (var setting in root.Elements("settings").Elements("setting"))
					loadedSettings[(string)setting.Attribute("name")] = (string)setting.Attribute("value");
				foreach (var pageElement in root.Elements("page"))
				{
					var page = new PageItem { PageType = (string)pageElement.Attribute("type") == "Modal" ? PageType.Modal : PageType.Normal };
					ReadItem(page, pageElement);
					items.Add(page);
					ReadChildren(page, pageElement, items);
					loadedPages.Add(page);
				}
			}
			appServices = new ApplicationServices();
			if (root != null)
			{
				var extensions = root.Element("extensions");
				if (extensions != null)
					appServices.ExtensionsRaw = string.Concat(extensions.Elements());
				// The app's logic: its packed form as text, or its document written out in the element.
				var logic = root.Element("logic");
				Logic = logic == null ? null : logic.HasElements ? string.Concat(logic.Elements()) : logic.Value.Trim();
				theme = root.Element("theme")?.ToString();
			}
			settings = loadedSettings;
			pages = loadedPages;
			Items = items;
		}

		/// <summary>
		/// The items of a page or item element, each with the items it holds (a folder's), into the
		/// parent's children and the application's items.
		/// </summary>
		static void ReadChildren(ApplicationItem parent, System.Xml.Linq.XElement element, List<ApplicationItem> items)
		{
			parent.Children = new List<ApplicationItem>();
			foreach (var itemElement in element.Elements("item"))
			{
				// A comments widget's provider item is a CommentProvider; the app's purchase is its item
				// named Checkout, and the items under it are its gift cards.
				var item = (string)itemElement.Attribute("widget") == CommentProvider.WidgetName ? new CommentProvider() : (string)itemElement.Attribute("name") == "Checkout" ? new Checkout() : parent is Checkout ? new PurchaseGiftCard() : new ApplicationItem();
				ReadItem(item, itemElement);
				item.Parent = parent;
				parent.Children.Add(item);
				items.Add(item);
				if (itemElement.Elements("item").Any())
					ReadChildren(item, itemElement, items);
			}
		}

		static void ReadItem(ApplicationItem item, System.Xml.Linq.XElement element)
		{
			// An item's id is its attribute id when it gives one (so another item's ActionTarget can name it).
			Guid id;
			item.Id = Guid.TryParse((string)element.Attribute("id"), out id) ? id : Guid.NewGuid();
			item.Name = (string)element.Attribute("name");
			item.Caption = (string)element.Attribute("caption") ?? item.Name;
			item.Widget = (string)element.Attribute("widget");
			item.WidgetId = (string)element.Attribute("display");
			item.Script = (string)element.Element("script");
			// The item's own theme (Colors, Fonts, Images ... as ThemeBase reads them) and the style the item's screens use.
			item.Theme = element.Element("theme")?.ToString();
			if (item.Theme != null)
				item.SetStyle(new Style(item));
			item.Visible = (string)element.Attribute("visible") != "false";
			// The well-known property ControllerType names the item's screen class where no widget does.
			var controllerType = (string)element.Attribute("ControllerType");
			if (controllerType != null)
				item.ControllerType = typeof(ApplicationInfo).Assembly.GetType(controllerType);
			// Any other attribute is a property of the item (e.g. UsesSiblingNavigation on a menu).
			foreach (var attribute in element.Attributes().Where(a => !new[] { "id", "name", "caption", "widget", "display", "visible" }.Contains(a.Name.LocalName)))
				item[attribute.Name.LocalName] = attribute.Value;
			// An attribute named as a property definition (DataListIsMapViewEnabled ...) is that property.
			foreach (var field in typeof(Environment.PropertyDefinitions.Constants).GetFields())
				if (element.Attribute(field.Name) != null && field.GetValue(null) is string)
					item[(string)field.GetValue(null)] = (string)element.Attribute(field.Name);
			// The item's web services: a <datasource> whose attributes named as a data provider's
			// properties (Url, Method ...) are those properties.
			item.DataSources = element.Elements("datasource").Select(e =>
			{
				var source = new ApplicationItem { IsDataSource = true, Parent = item };
				ReadItem(source, e);
				foreach (var field in typeof(Environment.PropertyDefinitions.DataProvider.Constants).GetFields())
					if (e.Attribute(field.Name) != null)
						source[(string)field.GetValue(null)] = (string)e.Attribute(field.Name);
				return source;
			}).ToList();
		}

		/// <summary>
		/// The data of the last update package, and the data the running application is built from.
		/// </summary>
		[XmlIgnore]
		internal System.Data.DataSet UpdateData { get; set; }

		[XmlIgnore]
		internal System.Data.DataSet RuntimeData { get; set; }

		/// <summary>
		/// The design and content tables of the installed application, as unpacked from its package.
		/// </summary>
		[XmlIgnore]
		internal System.Data.DataSet designData { get; set; }

		[XmlIgnore]
		internal System.Data.DataSet contentData { get; set; }

		/// <summary>
		/// The item that holds the application's design.
		/// </summary>
		[XmlIgnore]
		internal ApplicationItem applicationDesign { get; set; }

		/// <summary>
		/// The version of the application installed on the device.
		/// </summary>
		public int InstalledVersion { get; set; }

		/// <summary>
		/// Puts a changed item in place of the item with its id among the application's items; an
		/// item the application does not hold yet is added.
		/// </summary>
		internal void WriteProperty(ApplicationItem item)
		{
			if (item == null)
				return;
			var items = Items ?? (Items = new List<ApplicationItem>());
			var index = items.FindIndex(i => i.Id == item.Id);
			if (index >= 0)
				items[index] = item;
			else
				items.Add(item);
		}

		/// <summary>
		/// How long loading the application took.
		/// </summary>
		[XmlIgnore]
		internal TimeSpan LoadTime { get; set; }

		#region Helper region

		[XmlIgnore]
		internal ApplicationItem VisualRoot { get; set; }

		/// <summary>
		/// The item the app's tree starts from: the visual root, else its first item.
		/// </summary>
		internal ApplicationItem Root => VisualRoot ?? Items?.FirstOrDefault();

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

		/// <summary>
		/// The names of the application's data fields.
		/// </summary>
		internal IEnumerable<string> ApplicationFields => ddFields != null ? ddFields.Select(f => f.Name) : Enumerable.Empty<string>();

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
				var purchase = checkout?.GiftCard;
				return purchase?.WhiteLabelingActive == true;
			}
		}

		[XmlIgnore]
		internal bool IsUserLoginRequired
		{
			get
			{
				var purchaseSetup = Checkout as Checkout;
				var giftCard = purchaseSetup?.GiftCard;
				var saveV2 = giftCard?.CommandSaveV2;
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
				var giftCard = purchaseSetup?.GiftCard;
				var saveV2 = giftCard?.CommandSaveV2;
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
			var giftCard = purchaseSetup?.GiftCard;
			var saveV2 = giftCard?.CommandSaveV2;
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
		internal Scope ScriptScope => scriptScope ?? (scriptScope = new Scope((Scope)null));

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

		/// <summary>
		/// The name of the application's translations backup: id and language, as JSON.
		/// </summary>
		[XmlIgnore]
		internal string backupFile => Id + "_" + DefaultLanguage + ".json";

		[XmlIgnore]
		internal bool OpenEverythingInExternalBrowser { get; set; }

		/// <summary>
		/// The table of the update data that holds the custom properties (columns Key and Value).
		/// </summary>
		internal const string CustomPropertiesTableName = "customproperties";

		/// <summary>
		/// The custom properties of the application, as the last update gave them.
		/// </summary>
		[XmlIgnore]
		internal List<AMCustomPropertyItem> Properties { get; set; } = new List<AMCustomPropertyItem>();

		/// <summary>
		/// Set while an update of the application is being installed.
		/// </summary>
		[XmlIgnore]
		internal bool Updating { get; set; }

		/// <summary>
		/// Set when only the version of the installed application is to be refreshed from its next
		/// update package, without installing the package again.
		/// </summary>
		[XmlIgnore]
		internal bool NeedsUpdateWorkfolder { get; set; }

		/// <summary>
		/// The hash of the application as it was installed (see GetBaseHashGuid).
		/// </summary>
		public Guid AmFirstGenerationHash { get; set; }

		/// <summary>
		/// What the last installed update changed, and whether that change needs a restart.
		/// </summary>
		[XmlIgnore]
		internal bool IsWebservicesUpdated { get; set; }

		[XmlIgnore]
		internal bool WebservicesForceRestart { get; set; }

		[XmlIgnore]
		internal bool IsResourcesUpdated { get; set; }

		[XmlIgnore]
		internal bool ResourcesForceRestart { get; set; }

		[XmlIgnore]
		internal bool IsInitFunctionsUpdated { get; set; }

		[XmlIgnore]
		internal bool InitFunctionsForceRestart { get; set; }

		/// <summary>
		/// Whether the application receives push notifications, as the last deployment set it.
		/// </summary>
		public bool PushActive { get; set; }

		/// <summary>
		/// The translation of the application and the parts it covers, from the last update.
		/// </summary>
		[XmlIgnore]
		internal string Translation { get; set; }

		[XmlIgnore]
		internal TranslationFlags TranslationFlags { get; set; }

		/// <summary>
		/// The translations archive of the application in the cache folder; null when the
		/// application brings none and the built-in translations are used.
		/// </summary>
		[XmlIgnore]
		internal string TranslationFilename { get; set; }

		/// <summary>
		/// Whether lists show every other row in a lighter colour, from the application's setting
		/// "AlternatingBackgroundColors".
		/// </summary>
		[XmlIgnore]
		internal bool AlternatingBackgroundColors
		{
			get
			{
				string value;
				return Settings.TryGetValue("AlternatingBackgroundColors", out value) && string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
			}
		}

		/// <summary>
		/// Reads the custom properties from the custom properties table of the update data; without
		/// that table the properties stay as they are.
		/// </summary>
		internal void ProcessCustomUpdates()
		{
			if (UpdateData == null || !UpdateData.Tables.Contains(CustomPropertiesTableName))
				return;
			var properties = new List<AMCustomPropertyItem>();
			foreach (System.Data.DataRow row in UpdateData.Tables[CustomPropertiesTableName].Rows)
				properties.Add(new AMCustomPropertyItem { Key = row["Key"] as string, Value = row["Value"] as string });
			Properties = properties;
		}

		/// <summary>
		/// Puts the children of every item in order and finds the items outside the tree (their
		/// parent is not among the items): missing gets those with an order, which can be put back;
		/// killList those without one.
		/// </summary>
		internal void RestoreOrder(out List<ApplicationItem> missing, out List<ApplicationItem> killList)
		{
			missing = new List<ApplicationItem>();
			killList = new List<ApplicationItem>();
			if (Items == null)
				return;
			var ids = new HashSet<Guid>(Items.Select(item => item.Id));
			foreach (var item in Items)
			{
				if (item.Children != null)
					item.Children.Sort((a, b) => (a.Order ?? int.MaxValue).CompareTo(b.Order ?? int.MaxValue));
				if (item.ParentID != null && !ids.Contains(item.ParentID.Value))
					(item.Order == null ? killList : missing).Add(item);
			}
		}

		/// <summary>
		/// The deployment information of the update package downloaded to the work folder, with the
		/// installed version and hash beside it; null when no package is there.
		/// </summary>
		internal AMDeploymentInfo CheckDeploymentInfo()
		{
			var file = System.IO.Path.Combine(WorkFolder, ConstantData.ITEM_ServerUpdate);
			if (!System.IO.File.Exists(file))
				return null;
			var data = new System.Data.DataSet();
			data.ReadXml(file);
			var info = new AMDeploymentInfo(data);
			info.LocalVersion = Version.ToString();
			info.LocalHashValue = AmFirstGenerationHash;
			return info;
		}

		/// <summary>
		/// A hash of what makes up the installed application: drawing number, uuid, version and the
		/// hashes of its items.
		/// </summary>
		internal Guid GetBaseHashGuid()
		{
			var text = new System.Text.StringBuilder();
			text.Append(DrawingNumber).Append('|').Append(ApplicationUuid).Append('|').Append(Version);
			if (Items != null)
				foreach (var item in Items)
					text.Append('|').Append(item.GetBaseHashGuid());
			using (var md5 = System.Security.Cryptography.MD5.Create())
				return new Guid(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(text.ToString())));
		}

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
			UserId = other.UserId;
			DrawingNo = other.DrawingNo;
			DeploymentId = other.DeploymentId;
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

		/// <summary>
		/// The workspace the application was last loaded with.
		/// </summary>
		[XmlIgnore]
		internal Workspace Workspace { get; set; }

		/// <summary>
		/// Whether the definition file of the application is in its work folder.
		/// </summary>
		internal bool HasLocalBuild()
		{
			return System.IO.File.Exists(System.IO.Path.Combine(WorkFolder, DefinitionFileName));
		}

		/// <summary>
		/// Every item of the application, pages and the items on them; read from the definition
		/// when not loaded yet.
		/// </summary>
		internal IEnumerable<ApplicationItem> FlattenedForEach()
		{
			if (Items == null)
				LoadDefinition();
			return Items;
		}

		/// <summary>
		/// Reads the definition file again.
		/// </summary>
		internal void Load()
		{
			LoadDefinition();
		}

		/// <summary>
		/// Reads the definition file again with the given workspace; without keepUserData the
		/// user-dependent content is dropped first.
		/// </summary>
		internal void Load(Workspace workspace, bool keepUserData)
		{
			if (!keepUserData)
				ClearUserData();
			Workspace = workspace;
			LoadDefinition();
		}

		/// <summary>
		/// Takes over the settings of the workspace.
		/// </summary>
		internal void Update(Workspace workspace)
		{
			foreach (var setting in workspace.Settings)
				Settings[setting.Key] = setting.Value;
		}

		/// <summary>
		/// Deletes the installed files of the application and forgets what was loaded from them.
		/// </summary>
		internal void Erase()
		{
			if (System.IO.Directory.Exists(WorkFolder))
				System.IO.Directory.Delete(WorkFolder, true);
			Clear();
			pages = null;
			settings = null;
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
		/// The first list stored under a name is kept and later lists with the same name are
		/// ignored. A null list, or a missing Lists dictionary, goes straight to AddAltering
		/// without the lookup.
		/// </summary>
		internal void AddCmsList(CMSList list)
		{
			CMSList existingList;
			if (list == null || cmsData.Lists == null || !cmsData.Lists.TryGetValue(list.Name, out existingList))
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

		/// <summary>
		/// The tables of the application's loaded schemas.
		/// </summary>
		[XmlIgnore]
		internal System.Data.DataSet Schema { get; } = new System.Data.DataSet("schema");

		/// <summary>
		/// Adds the schema's table to Schema when it is not there yet.
		/// </summary>
		internal void LoadSchema(DataModel.Schema schema)
		{
			var name = schema.ToString().ToLowerInvariant();
			lock (Schema)
			{
				if (Schema.Tables.Contains(name))
					return;
				var table = Schema.Tables.Add(name);
				switch (schema)
				{
					case DataModel.Schema.Help:
						table.Columns.Add("Name", typeof(string));
						table.Columns.Add("Url", typeof(string));
						table.Columns.Add("Timestamp", typeof(DateTime));
						table.Columns.Add("Data", typeof(byte[]));
						break;
				}
			}
		}

		/// <summary>
		/// The controller that shows the application while it is open; null otherwise.
		/// </summary>
		[XmlIgnore]
		internal UIKit.UIViewController Controller { get; set; }

		static readonly Dictionary<string, ApplicationDataContainer> dataContainers = new Dictionary<string, ApplicationDataContainer>();

		/// <summary>
		/// The data container with the id, made on first use; the same one for every caller.
		/// </summary>
		internal static ApplicationDataContainer DataContainerForId(string id)
		{
			lock (dataContainers)
			{
				ApplicationDataContainer container;
				if (!dataContainers.TryGetValue(id, out container))
					dataContainers[id] = container = new ApplicationDataContainer(id);
				return container;
			}
		}

		internal Guid Identifier { get { return Id; } }

		/// <summary>
		/// Whether the application runs in debug mode (its setting Debug).
		/// </summary>
		internal bool Debug => Settings.ContainsKey("Debug") && string.Equals(Settings["Debug"], "true", StringComparison.OrdinalIgnoreCase);

		/// <summary>
		/// The code of the application's currency (its setting DefaultCurrencyRegionCode, else the
		/// runtime's default currency).
		/// </summary>
		internal string DefaultCurrencyRegionCode
		{
			get { return Settings.ContainsKey("DefaultCurrencyRegionCode") ? Settings["DefaultCurrencyRegionCode"] : Environment.DefaultCurrencyCode; }
			set { Settings["DefaultCurrencyRegionCode"] = value; }
		}

		/// <summary>
		/// The app's items can be liked (its setting IsLikable is "true").
		/// </summary>
		internal bool IsLikable
		{
			get { string value; return Settings.TryGetValue("IsLikable", out value) && string.Equals(value, "true", StringComparison.OrdinalIgnoreCase); }
		}

		/// <summary>
		/// The app's items can be commented on (its setting IsCommentable is "true").
		/// </summary>
		internal bool IsCommentable
		{
			get { string value; return Settings.TryGetValue("IsCommentable", out value) && string.Equals(value, "true", StringComparison.OrdinalIgnoreCase); }
		}

		/// <summary>
		/// The app runs on an iPad.
		/// </summary>
		internal bool UseIPad
		{
			get { return UIKit.UIDevice.CurrentDevice.UserInterfaceIdiom == UIKit.UIUserInterfaceIdiom.Pad; }
		}
}
}
