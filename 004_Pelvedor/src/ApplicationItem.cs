using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Collections.Specialized;
using System.Reflection;
using Pelvedor.DataModel;
using Pelvedor.Scripting;

namespace Pelvedor
{
	/// <summary>
	/// The debugger display reads ControllerType.Name, which fails to evaluate while ControllerType
	/// is still null.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay(@"{Caption} [{IdDbg}]({ControllerType.Name},{VariableName})")]
	internal class ApplicationItem : TreeNode, IScriptableProperties
	{
		/// <summary>
		/// The image ids this item uses from the image cache, released together when it goes.
		/// </summary>
		internal readonly List<string> RegisteredListeners = new List<string>();

		#region Construction

		/// <summary>
		/// Application-wide parameters by number, set from the app definition; 19 is the
		/// placeholder template of text fields ("${$Column}" stands for the control type). Unset
		/// entries are null.
		/// </summary>
		internal static readonly string[] Parameters = new string[32];

		List<CMSList> lists = new List<CMSList>();
		ListFilters filters = new ListFilters();

		/// <summary>
		/// The lists the item shows.
		/// </summary>
		internal List<CMSList> Lists { get { return lists; } }

		/// <summary>
		/// How a text search over the item's lists is made.
		/// </summary>
		internal ListFilters Filters { get { return filters; } }

		/// <summary>
		/// True when the item's lists are filled by connectors, which search on their source.
		/// </summary>
		internal bool UsesConnectors { get; set; }

		/// <summary>
		/// Fills the list from its connector with this item's data; a list without a connector
		/// keeps its rows.
		/// </summary>
		internal void LoadListData(CMSList list)
		{
			var connector = list != null ? list.OwnDataConnector : null;
			if (connector == null)
				return;
			connector.ApplicationItem = this;
			connector.InitializeDataSource();
			var rows = connector.DataSource;
			if (rows != null && rows != list)
			{
				list.Clear();
				list.AddRange(rows);
			}
		}

		public ApplicationItem() {}
		/// <summary>
		/// Children and Parent are left unset here, so the tree links have to be wired separately.
		/// </summary>
		public ApplicationItem(Guid id, string caption, Guid? parentId)
		{
			Id = id;
			Caption = caption;
			ParentID = parentId;
		}

		/// <summary>
		/// A copy of the item that belongs to the given service provider and application: its
		/// values and custom properties are copied, its tree links are not.
		/// </summary>
		public ApplicationItem(ApplicationItem item, ServiceProvider serviceProvider, string drawingNumber)
		{
			Id = item.Id;
			ParentID = item.ParentID;
			caption = item.caption;
			name = item.name;
			module = item.module;
			type = item.type;
			description = item.description;
			hint = item.hint;
			order = item.order;
			image = item.image;
			widget = item.widget;
			widgetId = item.widgetId;
			theme = item.theme;
			script = item.script;
			variableName = item.variableName;
			visible = item.visible;
			keyValue = item.keyValue;
			if (item.customProperties != null)
				customProperties = new NameValueCollection(item.customProperties);
			ServiceProvider = serviceProvider;
			DrawingNumber = drawingNumber;
		}

		#endregion

		#region Mutation.

		internal Guid? ParentID { get; set; }

		string caption;
		public string Caption { get { return caption; } set { caption = value; } }

		string name;
		/// <summary>
		/// The name the definition gives the item, e.g. "MainMenu" or "Checkout".
		/// </summary>
		public string Name { get { return name; } set { name = value; } }

		ModuleType module;
		internal ModuleType Module { get { return module; } set { module = value; } }

		string type;
		/// <summary>
		/// The item type named by the definition, e.g. "InboundPhoneGap".
		/// </summary>
		internal string Type { get { return type; } set { type = value; } }

		string description;
		public string Description { get { return description; } set { description = value; } }

		[XmlIgnore]
		internal SplashScreenImage SplashScreenImage { get; set; }

		bool isLikable;
		internal bool IsLikable { get { return isLikable; } set { isLikable = value; } }

		string hint;
		public string Hint { get { return hint; } set { hint = value; } }

		int? order;
		internal int? Order { get { return order; } set { order = value; } }

		string image;
		public string Image { get { return image; } set { image = value; } }

		List<ApplicationItem> children;
		[XmlIgnore]
		internal List<ApplicationItem> Children { get { return children; } set { children = value; } }

		ApplicationItem parent;
		[XmlIgnore]
		internal ApplicationItem Parent { get { return parent; } set { parent = value; } }

		ApplicationItem customBlockDefinition;
		[XmlIgnore]
		internal ApplicationItem CustomBlockDefinition { get { return customBlockDefinition; } set { customBlockDefinition = value; } }

		string widget;
		[XmlIgnore]
		internal string Widget
		{
			get { return widget; }
			set { widget = value; }
		}

		string widgetId;
		[XmlIgnore]
		internal string WidgetId { get { return widgetId; } set { widgetId = value; } }

		string theme;
		[XmlIgnore]
		internal string Theme { get { return theme; } set { theme = value; StyleUpdated?.Invoke(this, EventArgs.Empty); } }

		/// <summary>
		/// Raised when the item's theme changes, so styles built from it can read it again.
		/// </summary>
		internal event EventHandler StyleUpdated;

		/// <summary>
		/// The screen background this item shows, when it has its own.
		/// </summary>
		internal BackgroundHolder BackgroundHolder { get; set; }

		string script;
		[XmlIgnore]
		internal string Script { get { return script; } set { script = value; } }

		string variableName;
		[XmlIgnore]
		internal string VariableName { get { return variableName; } set { variableName = value; } }

		bool visible;
		[XmlIgnore]
		[ScriptProperty(@"Visible")]
		[Obfuscation(Exclude = true)]
		internal bool Visible
		{
			get { return visible; }
			set { visible = value; }
		}

		/// <summary>
		/// Whether the item's children open in the sibling browser (its property UsesSiblingNavigation).
		/// </summary>
		internal bool UsesSiblingNavigation => string.Equals(this["UsesSiblingNavigation"], "true", StringComparison.OrdinalIgnoreCase);

		/// <summary>
		/// The item's values, each from the item or its nearest parent that has it.
		/// </summary>
		internal Collection.ItemValues Value { get { return new Collection.ItemValues(this); } }

		/// <summary>
		/// The Twitter account the item is about (its property User).
		/// </summary>
		internal string TwitterUsername => this["User"];

		/// <summary>
		/// How the item's info bar shows its lines (its property ScrollerLayout), null when unset.
		/// </summary>
		internal TickerTypes? ScrollerLayout
		{
			get
			{
				TickerTypes layout;
				return System.Enum.TryParse(this["ScrollerLayout"], true, out layout) ? layout : null;
			}
		}

		internal string this[string key]
		{
			// Returns null when no custom property has been set yet, so reading never creates the
			// collection.
			get { return CustomProperties != null ? CustomProperties[key] : null; }
			set
			{
				// The collection is created lazily on the first write, so items that never get
				// custom properties keep it null.
				if (CustomProperties == null)
					CustomProperties = new NameValueCollection();
				CustomProperties[key] = value;
			}
		}

		/// <summary>
		/// NonSerialized only affects binary serialization. XmlIgnore on the Style property is what
		/// keeps it out of XML.
		/// </summary>
		[NonSerialized]
		Style style;

		/// <summary>
		/// Allows the style (StyleSheet) to be set from other assemblies.
		/// </summary>
		/// <param name="style"></param>
		public void SetStyle(Style style) { this.style = style; }
		/// <summary>
		/// The style (StyleSheet) that influences the appearance of the current instance.
		/// </summary>
		[XmlIgnore]
		public Style Style { get { return style; } }

		/// <summary>
		/// This is a get-only auto property with no setter and no constructor that assigns it, so
		/// it always holds the enum's default value.
		/// </summary>
		[XmlIgnore]
		internal Environment.AuthorizationLevel RequiredAuthorizationLevel { get; }

		string keyValue;
		[XmlIgnore]
		internal string KeyValue { get { return keyValue; } set { keyValue = value; } }

		[XmlIgnore]
		internal bool IsTemplated { get; }
		#endregion

		// Custom child properties that are custom well known properties should not be copied.
		// NB: The alphabetical ordering is significant for binary search!
		static readonly string[] createChildCustomPropertiesExclusionList = new[] { @"ControllerType", @"Filter", @"Form", @"ID", @"Title" };

		#region Additional property support

		bool isClientOnly;
		internal bool IsClientOnly { get { return isClientOnly; } set { isClientOnly = value; } }

		bool isDataSource;
		internal bool IsDataSource { get { return isDataSource; } set { isDataSource = value; } }

		List<ApplicationItem> dataSources;
		[XmlIgnore]
		internal List<ApplicationItem> DataSources { get { return dataSources; } set { dataSources = value; } }

		List<ApplicationItem> entities;
		[XmlIgnore]
		internal List<ApplicationItem> Entities { get { return entities; } set { entities = value; } }

		ContentLock contentLock;
		[XmlIgnore]
		internal ContentLock ContentLock { get { return contentLock; } set { contentLock = value; } }

		/// <summary>
		/// The kind of lock on the item's content, and its cipher hash: the lock type's number,
		/// encrypted, which ContentLock checks before it trusts the type.
		/// </summary>
		[XmlIgnore]
		internal Environment.ContentLockType ContentLockType { get; set; }

		[XmlIgnore]
		internal string ContentLockCipherHash { get; set; }

		/// <summary>
		/// The authorization level an authorization lock asks for, and the user groups of which a
		/// user-group lock asks one.
		/// </summary>
		[XmlIgnore]
		internal int LockAuthorizationLevel { get; set; }

		[XmlIgnore]
		internal List<Guid> LockUserGroups { get; set; }

		/// <summary>
		/// The short description shown with the item in lists; translated with the item's fields.
		/// </summary>
		public string DescriptionShort { get; set; }

		Type controllerType;
		/// <summary>
		/// The controller class set for the item, else the one registered for its widget and
		/// display (WidgetId); null when the widget is unknown.
		/// </summary>
		public Type ControllerType
		{
			get
			{
				if (controllerType != null)
					return controllerType;
				int weergave;
				int.TryParse(widgetId, out weergave);
				return Pelvedor.Widget.GetViewType(widget, weergave);
			}
			set { controllerType = value; }
		}

		/// <summary>
		/// The newest open screen of the item; null while none is open.
		/// </summary>
		internal UIKit.UIViewController Work
		{
			get { return UIManager.FindViewController(Id); }
		}

		/// <summary>
		/// The view of the newest open screen of the item; null while none is open.
		/// </summary>
		internal UIKit.UIView View
		{
			get
			{
				var controller = UIManager.FindViewController(Id);
				return controller == null ? null : controller.View;
			}
		}

		/// <summary>
		/// Makes the item's controller, bound to the item, to be shown in the given navigation
		/// controller. An item whose widget has no controller is reported and gives null.
		/// </summary>
		internal UIKit.UIViewController LoadViewController(UIKit.UINavigationController navigationController = null)
		{
			var type = ControllerType;
			if (type == null || !typeof(UIKit.UIViewController).IsAssignableFrom(type))
			{
				Debug.Warning("No controller for widget '{0}' of item '{1}'", widget, caption);
				UserMessage.ShowWarning(@"Pelvedor", @"The page '" + caption + @"' cannot be shown: widget '" + widget + @"' is unknown.");
				return null;
			}
			PreInitialize(type);
			UIKit.UIViewController controller;
			try
			{
				controller = (UIKit.UIViewController)Activator.CreateInstance(type);
			}
			catch (TargetInvocationException ex)
			{
				Debug.Error("Controller {0} of item '{1}' failed: {2}", type.Name, caption, ex.InnerException);
				UserMessage.Error(@"Pelvedor", @"The page '" + caption + @"' cannot be shown.");
				return null;
			}
			var widgetBase = controller as WidgetBase;
			if (widgetBase != null)
				widgetBase.BindApplicationItem(this, false);
			else if (controller is ISupportsApplicationItem)
				((ISupportsApplicationItem)controller).ApplicationItem = this;
			if (controller.Title == null)
				controller.Title = caption;
			return controller;
		}

		bool isActive;
		/// <summary>
		/// Shown page will be partially visible by default, interactive elements will not be usable.
		/// </summary>
		[XmlIgnore]
		public bool IsActive { get { return isActive; } set { isActive = value; } }

		DWZoomOption zoomOptions;
		/// <summary>
		/// Some content pages can have customized full screen options.
		/// </summary>
		[XmlIgnore]
		public DWZoomOption ZoomOptions { get { return zoomOptions; } set { zoomOptions = value; } }

		object dataObject;
		/// <summary>
		/// Content controllers must take their data from here.
		/// </summary>
		[XmlIgnore]
		public object DataObject { get { return dataObject; } set { dataObject = value; } }

		List<AMAction> actions;
		/// <summary>
		/// The actions the definition adds to this item (see ActionList).
		/// </summary>
		[XmlIgnore]
		internal List<AMAction> Actions { get { return actions; } set { actions = value; } }

		/// <summary>
		/// Drops the data fetched for this item, so the next screen built for it loads it again.
		/// </summary>
		internal void Invalidate()
		{
			dataObject = null;
		}

		/// <summary>
		/// The service provider the item was published under, and the drawing number of the
		/// application it belongs to.
		/// </summary>
		[XmlIgnore]
		internal ServiceProvider ServiceProvider { get; set; }

		[XmlIgnore]
		internal string DrawingNumber { get; set; }

		[XmlIgnore]
		internal Guid? Uuid { get; set; }

		[XmlIgnore]
		internal bool IsLeaf { get; set; }

		/// <summary>
		/// Set on an item put back into the tree, so its filter applies to the items below it.
		/// </summary>
		[XmlIgnore]
		internal bool IsFilterParent { get; set; }

		/// <summary>
		/// The hash of the item as it was installed (see GetBaseHashGuid).
		/// </summary>
		[XmlIgnore]
		internal Guid AmFirstGenerationHash { get; set; }

		/// <summary>
		/// Records where the item's place in the tree comes from (e.g. "DB"), as the custom
		/// property ParentHierarchyData.
		/// </summary>
		internal void ParentHierarchyData(string source)
		{
			this[@"ParentHierarchyData"] = source;
		}

		/// <summary>
		/// A hash of what makes up the item: id, parent, order, caption, name and type.
		/// </summary>
		internal Guid GetBaseHashGuid()
		{
			string text = string.Join(@"|", Id, ParentID, Order, Caption, Name, Type);
			using (var md5 = System.Security.Cryptography.MD5.Create())
				return new Guid(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(text)));
		}

		/// <summary>
		/// A new row of the given item table holding the item's values, for the columns the table has.
		/// </summary>
		internal System.Data.DataRow GetDataRow(System.Data.DataTable table)
		{
			var row = table.NewRow();
			var values = new Dictionary<string, object>
			{
				{ @"Id", Id }, { @"ParentID", ParentID }, { @"Caption", Caption }, { @"Name", Name },
				{ @"Type", Type }, { @"Description", Description }, { @"Hint", Hint }, { @"Order", Order },
				{ @"Image", Image }, { @"Widget", Widget }, { @"VariableName", VariableName }
			};
			foreach (var value in values)
				if (table.Columns.Contains(value.Key))
					row[value.Key] = value.Value ?? DBNull.Value;
			return row;
		}

		/// <summary>
		/// The application the item belongs to; when not set, the one of its parent. AppId is the
		/// drawing number of that application, as ApplicationInfo.AppId.
		/// </summary>
		ApplicationInfo applicationInfo;
		[XmlIgnore]
		internal ApplicationInfo ApplicationInfo { get { return applicationInfo ?? parent?.ApplicationInfo; } set { applicationInfo = value; } }

		[XmlIgnore]
		internal string AppId => DrawingNumber;

		/// <summary>
		/// The input parameters of the service provider the item stands for, and which of them
		/// pass their value on to the session under another name.
		/// </summary>
		List<WSInputParameter> listAuthorizationParameter = new List<WSInputParameter>();
		[XmlIgnore]
		internal List<WSInputParameter> ListAuthorizationParameter { get { return listAuthorizationParameter; } set { listAuthorizationParameter = value ?? new List<WSInputParameter>(); } }

		List<MappingOutputParameter> listMappingOutputParameter = new List<MappingOutputParameter>();
		[XmlIgnore]
		internal List<MappingOutputParameter> ListMappingOutputParameter { get { return listMappingOutputParameter; } set { listMappingOutputParameter = value ?? new List<MappingOutputParameter>(); } }

		[XmlIgnore]
		internal IEnumerable<WSInputParameter> ImportParameters => listAuthorizationParameter.Where(p => p.InputParameterKind == InputParameterKind.ImportParameter);

		/// <summary>
		/// The authorization parameter values the item's definition fixes, by name; these are not
		/// updated at runtime (see IsDefaultValue).
		/// </summary>
		Dictionary<string, object> authorizationParameters = new Dictionary<string, object>();
		[XmlIgnore]
		internal Dictionary<string, object> AuthorizationParameters { get { return authorizationParameters; } set { authorizationParameters = value ?? new Dictionary<string, object>(); } }

		internal bool IsDefaultValue(string parameterName) => parameterName != null && authorizationParameters.ContainsKey(parameterName);

		Dictionary<string, object> arguments;
		[XmlIgnore]
		internal Dictionary<string, object> Arguments { get { return arguments; } set { arguments = value; } }

		NameValueCollection customProperties;

		/// <summary>
		/// User specific data defined in config.xml, these can also be set dynamically at runtime from platform code.
		/// </summary>
		[System.Diagnostics.DebuggerDisplay(@"{AllKeys.Count} items")]
		public NameValueCollection CustomProperties { get { return customProperties; } set { customProperties = value; } }

		 /// <summary>
		 /// Sets the value of a bridge properties or a custom NameValue item.
		 /// </summary>
		 /// <param name="name">The name of the simple custom NameValue property added to the CustomProperties collection or a special bridged property starting with an '@' such as '@Theme'.</param>
		 /// <param name="value">The value.</param>
		public void SetProperty(string name, object value)
		{
			// String values go to CustomProperties unless the name starts with '@'. Bridged names
			// and non-string values reach the bridged properties below.
			string svalue = value as string;

			// All string values can be stored as NameValueCollection items in CustomProperties, simple well known names. Any app (first found) with the property name will be changed.
			if (svalue != null && !name.StartsWith(@"@"))
			{
				// "$PARENT$" is 8 characters long, so "$PARENT$Color" is stored under the key
				// "Color". Only a prefix at the start is removed, and only for string values.
				if (name.StartsWith(@"$PARENT$"))
					name = name.Remove(0, 8);

				// The local copy and the property are assigned together, so the new collection is
				// both stored on the item and written to.
				NameValueCollection custom = CustomProperties;
				if (custom == null)
					CustomProperties = custom = new NameValueCollection();

				// Setting a key that is already present replaces its value rather than adding a
				// second one.
				custom[name] = svalue;
				return;
			}

			// The null check only happens for non-string values. A string value with a null name
			// fails earlier on StartsWith.
			if (name == null)
				throw new ArgumentNullException(@"name");

			// Bridged names match exactly and are case-sensitive. Anything else falls through to
			// the default and throws.
			switch (name)
			{
				case @"@Key":
					// The 'as string' casts in these cases yield null for non-string values and
					// clear the target property.
					KeyValue = value as string;
					break;
				case @"@VariableName":
					VariableName = value as string;
					break;
				case @"@Theme":
					Theme = value as string;
					break;
				case @"@Template":
					Widget = value as string;
					break;
				case @"@TemplateID":
					WidgetId = value as string;
					break;
				case @"@Caption":
					Caption = value as string;
					break;
				case @"@Script":
					Script = value as string;
					break;
				case @"@Visible":
					// Convert.ToBoolean accepts booleans and numbers, where any non-zero number is
					// true. A null value gives false, and types it cannot convert throw.
					Visible = Convert.ToBoolean(value);
					break;
				case @"@Image":
					Image = value as string;
					break;
				case @"@Hint":
					Hint = value as string;
					break;
				default:
					// Unknown names throw a plain Exception instead of being stored as custom
					// properties.
					throw new Exception(@"ApplicationItem contains no property named '" + name + @"'");
			}
		}
		#endregion

		#region Phonebook definitions

		/// <summary>
		/// The input definition of a phonebook: its definition's Parameter elements (Name, Type,
		/// DefaultValue, PropertyName, IsUploadParameter) as the "Parameters" attribute, fragments
		/// separated by U+2020. Without includeParameters, or without a definition, there is none.
		/// </summary>
		internal System.Xml.Linq.XElement TranslateToInputDefinition(string definition, string tablePath, bool includeParameters, bool includeDefaultValues)
		{
			var inputDefinition = new System.Xml.Linq.XElement(@"InputDefinition");
			if (string.IsNullOrWhiteSpace(definition) || !includeParameters)
				return inputDefinition;

			var fragments = System.Xml.Linq.XElement.Parse(definition).Elements(@"Parameter").Select(parameter => string.Join(@" ",
				new System.Xml.Linq.XAttribute(@"DefaultValue", includeDefaultValues ? ((string)parameter.Attribute(@"DefaultValue") ?? string.Empty) : string.Empty),
				new System.Xml.Linq.XAttribute(@"IsUploadParameter", (bool?)parameter.Attribute(@"IsUploadParameter") ?? false),
				new System.Xml.Linq.XAttribute(@"Name", (string)parameter.Attribute(@"Name") ?? string.Empty),
				new System.Xml.Linq.XAttribute(@"PropertyName", (string)parameter.Attribute(@"PropertyName") ?? string.Empty),
				new System.Xml.Linq.XAttribute(@"Type", (string)parameter.Attribute(@"Type") ?? nameof(String)))).ToList();
			if (fragments.Count > 0)
				inputDefinition.SetAttributeValue(@"Parameters", string.Join("\u2020", fragments));
			return inputDefinition;
		}

		/// <summary>
		/// The output definition of a phonebook: one data table at tablePath (else the definition's
		/// Path attribute, else its root name) with a column for each Field element (Name, Path, Type),
		/// and the definition's NameSpace elements (Prefix, NSURI).
		/// </summary>
		internal System.Xml.Linq.XDocument TranslateToOutputDefinition(string definition, string tablePath, bool includeFields, bool includeNameSpaces)
		{
			var outputDefinition = new System.Xml.Linq.XElement(@"OutputDefinition");
			if (string.IsNullOrWhiteSpace(definition))
				return new System.Xml.Linq.XDocument(outputDefinition);

			var phonebook = System.Xml.Linq.XElement.Parse(definition);
			var nameSpaces = new System.Xml.Linq.XElement(@"NameSpaces");
			if (includeNameSpaces)
				nameSpaces.Add(phonebook.Elements(@"NameSpace").Select(ns => new System.Xml.Linq.XElement(@"NameSpace", ns.Attribute(@"Prefix"), ns.Attribute(@"NSURI"))));
			outputDefinition.Add(nameSpaces);

			var path = @"/" + (tablePath ?? (string)phonebook.Attribute(@"Path") ?? phonebook.Name.LocalName).Trim('/');
			var columns = new System.Xml.Linq.XElement(@"DataColumns");
			if (includeFields)
				columns.Add(phonebook.Elements(@"Field").Select(field => new System.Xml.Linq.XElement(@"DataColumn",
					new System.Xml.Linq.XElement(@"DataFieldPath", path + @"/" + ((string)field.Attribute(@"Path") ?? (string)field.Attribute(@"Name")).TrimStart('/')),
					new System.Xml.Linq.XElement(@"DisplayName", (string)field.Attribute(@"Name")),
					new System.Xml.Linq.XElement(@"XmlDataTypePath", (string)field.Attribute(@"Type") ?? nameof(String)))));
			outputDefinition.Add(new System.Xml.Linq.XElement(@"DataTable",
				new System.Xml.Linq.XElement(@"DataTablePath", path),
				new System.Xml.Linq.XElement(@"InnerTableName", path.Substring(path.LastIndexOf('/') + 1)),
				columns));
			return new System.Xml.Linq.XDocument(outputDefinition);
		}

		#endregion

		/// <summary>
		/// Where a screen of the item takes its rows from (e.g. the rows of a data list's detail).
		/// </summary>
		[XmlIgnore]
		internal Widgets.DataList.DLDataContainer DataSource { get; set; }

		/// <summary>
		/// What the item holds besides its children, such as the data a data list shows.
		/// </summary>
		internal ApplicationItemContent Content
		{
			// An item with a detail layout (XMLContent) holds it as detail content.
			get { return content ?? (content = this["XMLContent"] != null ? new DetailCMSListContent { XMLContent = this["XMLContent"] } : new ApplicationItemContent(this, null)); }
			set { content = value; }
		}

		ApplicationItemContent content;

		/// <summary>
		/// Values set on the item by the code (templates, bindings, flags), beside the strings of
		/// CustomProperties.
		/// </summary>
		[XmlIgnore]
		internal Dictionary<string, object> Properties { get; set; } = new Dictionary<string, object>();

		/// <summary>
		/// The name of the item's display of its widget (e.g. "rss" or "badge"); empty when the
		/// widget names none.
		/// </summary>
		internal string itemWidgetName
		{
			get
			{
				int weergave;
				int.TryParse(WidgetId, out weergave);
				List<DisplayTypePair> pairs;
				if (Widget == null || !Pelvedor.Widget.Views.TryGetValue(Widget, out pairs))
					return string.Empty;
				var pair = pairs.FirstOrDefault(p => p.displayId == weergave);
				return pair?.displayName ?? string.Empty;
			}
		}

		/// <summary>
		/// An item known by its name alone, such as a button a widget adds to its item.
		/// </summary>
		public ApplicationItem(string name)
		{
			Name = name;
		}

		/// <summary>
		/// The field the item's list is sorted on; null when the list keeps its order.
		/// </summary>
		internal string SortField { get { return this["SortField"]; } set { this["SortField"] = value; } }

		/// <summary>
		/// Adds the item as a child unless a child of the same name is there already.
		/// </summary>
		internal void AddIfNotExists(ApplicationItem item)
		{
			if (children == null)
				children = new List<ApplicationItem>();
			if (children.Any(c => c.Name == item.Name))
				return;
			item.Parent = this;
			children.Add(item);
		}

		/// <summary>
		/// True when the item's setting of the name has the value (the case of the letters aside).
		/// </summary>
		internal bool HasSetting(string name, string value)
		{
			return string.Equals(this[name], value, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Where the item's widget data, settings and actions take their values from when the item
		/// sets none.
		/// </summary>
		internal ApplicationDataContainer WidgetDataContainer { get; set; }
		internal ApplicationDataContainer SettingsDataContainer { get; set; }
		internal ApplicationDataContainer ActionDataContainer { get; set; }

		/// <summary>
		/// Gives each setting the value unless the item sets it already.
		/// </summary>
		internal void SetDefaults(Dictionary<string, object> defaults)
		{
			foreach (var entry in defaults)
			{
				if (this[entry.Key] == null)
					SetProperty(entry.Key, entry.Value);
			}
		}

		/// <summary>
		/// The number of columns the item's list shows.
		/// </summary>
		internal int columnCount { get; set; }

		/// <summary>
		/// The background values of the item's screen.
		/// </summary>
		internal List<GroundColorTypeValue> values { get; } = new List<GroundColorTypeValue>();

		/// <summary>
		/// The kind of work the item's screen does (e.g. "badge").
		/// </summary>
		internal string workCategory { get; set; }

		/// <summary>
		/// The name of the template of the cells of the item's list.
		/// </summary>
		internal string cellTemplate { get; set; }

		/// <summary>
		/// The item's value of the name, else its settings container's default; null when neither
		/// has one.
		/// </summary>
		internal string ValueOrDefault(string name)
		{
			object value;
			return this[name] ?? (SettingsDataContainer != null && SettingsDataContainer.DefaultValues.TryGetValue(name, out value) ? value as string : null);
		}

		/// <summary>
		/// Makes the widget's web service one of the item's data sources (in place of one of the
		/// same name).
		/// </summary>
		internal void AddWebService(Widgets.WebService webService)
		{
			var source = new ApplicationItem(webService.Name) { IsDataSource = true, Parent = this };
			source.SetProperty(Environment.PropertyDefinitions.DataProvider.Constants.Url, webService.WebEndpoint);
			source.SetProperty(Environment.PropertyDefinitions.DataProvider.Constants.Method, "GET");
			dataSources = (dataSources ?? new List<ApplicationItem>()).Where(s => s.Name != webService.Name).Concat(new[] { source }).ToList();
		}

		bool preInitialized;

		/// <summary>
		/// Runs the widget's static PreInitializeWidget(ApplicationItem) once for the item, before its
		/// first controller is made: there the widget adds its web services and defaults to the item.
		/// </summary>
		internal void PreInitialize(Type controllerType)
		{
			if (preInitialized)
				return;
			preInitialized = true;
			// The widget's defaults go only where the item's definition sets nothing.
			foreach (var property in GetJavascriptParameters())
				if (!Properties.ContainsKey(property.Key))
					Properties[property.Key] = property.Value;
			// The widget's layout, and its last element (the part a widget may drop), as the widget will be built from them.
			var layout = (WidgetLayoutAttribute)Attribute.GetCustomAttribute(controllerType, typeof(WidgetLayoutAttribute));
			var file = layout == null ? null : System.IO.Path.Combine(Foundation.NSBundle.MainBundle.BundlePath, layout.LayoutFile);
			if (file != null && System.IO.File.Exists(file))
			{
				LastTemplate = System.IO.File.ReadAllText(file);
				LastParam = LastTemplate.Split('\n').LastOrDefault(l => l.TrimStart().StartsWith("<", StringComparison.Ordinal) && !l.TrimStart().StartsWith("</", StringComparison.Ordinal));
			}
			var method = controllerType.GetMethod("PreInitializeWidget", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy, null, new[] { typeof(ApplicationItem) }, null);
			if (method != null)
				method.Invoke(null, new object[] { this });
		}


		/// <summary>
		/// Whether the item has a non-empty property of that name.
		/// </summary>
		internal bool HasValue(string key)
		{
			return !string.IsNullOrEmpty(this[key]);
		}

		/// <summary>
		/// The item's properties by name, as its scripts see them; empty when it has none.
		/// </summary>
		internal Dictionary<string, string> GetJavascriptParameters()
		{
			var parameters = new Dictionary<string, string>();
			if (CustomProperties != null)
				foreach (string key in CustomProperties.AllKeys)
					if (key != null)
						parameters[key] = CustomProperties[key];
			return parameters;
		}

		/// <summary>
		/// The item's properties with the parameters it was last opened with over them.
		/// </summary>
		internal Dictionary<string, string> GetParameters()
		{
			var parameters = GetJavascriptParameters();
			if (OpenParameters != null)
				foreach (var parameter in OpenParameters)
					parameters[parameter.Key] = parameter.Value;
			return parameters;
		}

		/// <summary>
		/// The parameters the item's screen was last opened with (U.PushWidgetController).
		/// </summary>
		[XmlIgnore]
		internal Dictionary<string, string> OpenParameters { get; set; }

		/// <summary>
		/// The key the item's content is kept under: its id.
		/// </summary>
		internal string ContentId
		{
			get { return Id.ToString(); }
		}

		/// <summary>
		/// The background colour of the item's content (its content data "BackgroundColor").
		/// </summary>
		internal string BackgroundColor
		{
			get
			{
				object color;
				return Content.Data.TryGetValue("BackgroundColor", out color) && color != null ? color.ToString() : null;
			}
		}

		/// <summary>
		/// What a screen of the item does when its work is done (e.g. a form's "clearTextFields").
		/// </summary>
		internal string ActionCommand { get { return this["ActionCommand"]; } }

		/// <summary>
		/// How the screens the item opens are shown.
		/// </summary>
		internal StagingOptions StagingOptions { get { return new StagingOptions(this); } }

		/// <summary>
		/// A property of the item as its definition gives it; null when it has none.
		/// </summary>
		internal string GetExtendedProperty(string name) { return this[name]; }

		/// <summary>
		/// The screen of the item, made as a navigation would.
		/// </summary>
		internal UIKit.UIViewController GetWidget() { return LoadViewController(); }

		/// <summary>
		/// Opens the item from the screen, as a tap on it there would.
		/// </summary>
		internal void InvokeAction(WidgetBase sender) { sender.ShowChild(this); }

		/// <summary>
		/// Opens the item from the screen as the action asks: "Modal" and "PushModal" present it,
		/// anything else pushes it.
		/// </summary>
		internal void InvokeAction(WidgetBase sender, AMActionInflatorArgs args)
		{
			if (args != null && (args.ActionName == "Modal" || args.ActionName == "PushModal"))
				sender.PresentViewController(new UIKit.UINavigationController(LoadViewController()), true, null);
			else
				InvokeAction(sender);
		}

		/// <summary>
		/// The item's settings as the setting class reads them from the item.
		/// </summary>
		internal T GetSetting<T>() where T : class
		{
			return GetMostAccurateSetting<T>(new[] { this });
		}

		internal Guid ApplicationItemId { get { return Id; } }

		/// <summary>
		/// The item this one is in.
		/// </summary>
		internal ApplicationItem UIParent { get { return Parent; } }

		/// <summary>
		/// The fields of the content the item shows, as text by name.
		/// </summary>
		internal Dictionary<string, string> CMSDictionary { get { return Source.CMSDictionary; } }

		internal string DisplayName { get { return Caption; } set { Caption = value; } }

		/// <summary>
		/// The name of the screen the item links to (property UILink, e.g. InternalRewardDetails).
		/// </summary>
		internal string UILink { get { return this["UILink"]; } set { this["UILink"] = value; } }

		/// <summary>
		/// The link of the details screen that shows fixed content.
		/// </summary>
		internal const string UILinkStaticDetails = "StaticDetails";

		/// <summary>
		/// The user the item stands for (a customer's card) and that user's role; null when it
		/// stands for none.
		/// </summary>
		internal Guid? ApplicationUserId { get; set; }

		internal string ApplicationUserRole { get; set; }

		/// <summary>
		/// An item standing for the user.
		/// </summary>
		internal ApplicationItem(DataModel.ApplicationUser user) : this()
		{
			ApplicationUserId = user.ApplicationUserId;
		}

		/// <summary>
		/// Gives the values of items' properties in the app's language.
		/// </summary>
		internal static ApplicationItemLocalizer Localizer { get; } = new ApplicationItemLocalizer();

		/// <summary>
		/// The definitions the item can reach (its web services and those of the items it is in).
		/// </summary>
		internal ApplicationItemDocument Document { get { return new ApplicationItemDocument(this); } }

		/// <summary>
		/// The id of the item the item's action opens (property ActionTarget).
		/// </summary>
		internal string ActionTarget { get { return this["ActionTarget"]; } }

		/// <summary>
		/// The items and all the items they hold that match.
		/// </summary>
		internal static IEnumerable<ApplicationItem> FindApplicationItems(IEnumerable<ApplicationItem> items, Func<ApplicationItem, bool> match)
		{
			return new ApplicationItemCollection(items).Children.Where(match).ToList();
		}

		/// <summary>
		/// The first of the items and all the items they hold that matches; null when none does.
		/// </summary>
		internal static ApplicationItem FindApplicationItem(IEnumerable<ApplicationItem> items, Func<ApplicationItem, bool> match)
		{
			return FindApplicationItems(items, match).FirstOrDefault();
		}

		/// <summary>
		/// The current item when its widget is the one asked for; else null, and found holds the
		/// items of that widget among the items (which also pass the filter, when given).
		/// </summary>
		internal static ApplicationItem FindApplicationItemWithWidget(ApplicationItem current, IEnumerable<ApplicationItem> items, Services.ContextService context, string widget, out IEnumerable<ApplicationItem> found, Func<ApplicationItem, bool> filter)
		{
			found = FindApplicationItems(items, item => string.Equals(item.Widget, widget, StringComparison.OrdinalIgnoreCase) && (filter == null || filter(item)));
			return current != null && string.Equals(current.Widget, widget, StringComparison.OrdinalIgnoreCase) ? current : null;
		}

		/// <summary>
		/// The setting of the type made from the nearest of the items (the first); null when there
		/// are none.
		/// </summary>
		internal static T GetMostAccurateSetting<T>(IEnumerable<ApplicationItem> items) where T : class
		{
			var item = items.FirstOrDefault();
			return item == null ? null : (T)Activator.CreateInstance(typeof(T), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public, null, new object[] { item }, null);
		}

		/// <summary>
		/// The item's caption and metadata.
		/// </summary>
		internal ContentFields Fields { get { return new ContentFields(this); } }

		/// <summary>
		/// What a user may do with the item's data, from its property AllowDelete; null when the
		/// item sets none.
		/// </summary>
		internal ApplicationItemPermission ApplicationItemPermission
		{
			get
			{
				var allowDelete = this["AllowDelete"];
				return allowDelete == null ? null : new ApplicationItemPermission { AllowDelete = string.Equals(allowDelete, "true", StringComparison.OrdinalIgnoreCase) };
			}
		}

		internal ApplicationInfo Application { get { return ApplicationInfo; } }

		/// <summary>
		/// The item as a statistic describes it: its name.
		/// </summary>
		internal string Descriptor { get { return Name; } set { Name = value; } }

		/// <summary>
		/// The contents the item's data is made of (the first one for new content).
		/// </summary>
		internal List<ContentDefinition> ContentDefinitions { get; } = new List<ContentDefinition>();

		/// <summary>
		/// The item's id at the backend.
		/// </summary>
		internal Guid BackEndId { get { return Id; } }

		/// <summary>
		/// The layout the item's widget was last built from, and the parameter part of it.
		/// </summary>
		internal string LastTemplate { get; set; }

		internal string LastParam { get; set; }

		/// <summary>
		/// The buttons of the item's navigation bar.
		/// </summary>
		internal ApplicationItemNavigationBar NavigationBar
		{
			get { return new ApplicationItemNavigationBar(this); }
		}

		/// <summary>
		/// The item's custom information: its properties, and values its screen keeps on it.
		/// </summary>
		internal CustomInformationCollection CustomInformation { get { return new CustomInformationCollection(this); } }

		/// <summary>
		/// The id the backend knows the item's resources (its forms, their submits) by.
		/// </summary>
		internal Guid ResourceId { get { return Id; } }

		/// <summary>
		/// An error of an item's work with the message to show.
		/// </summary>
		internal class VariousException : Exception
		{
			public VariousException(string message) : base(message)
			{
			}
		}

		/// <summary>
		/// What a screen passed on to this item under the key; null when nothing was.
		/// </summary>
		internal object GetData(string key)
		{
			object value;
			return Properties.TryGetValue(key, out value) ? value : null;
		}

		/// <summary>
		/// The id of the content (a row of the item's list) the item stands for; null when it
		/// names none.
		/// </summary>
		internal Guid? LinkId
		{
			get
			{
				Guid id;
				return Guid.TryParse(this["LinkId"], out id) ? id : null;
			}
		}

		/// <summary>
		/// The item's own properties in one text; an item with them heads a group of tiles.
		/// </summary>
		internal string CustomProps { get { return this["CustomProps"]; } }

		/// <summary>
		/// The number of the item's display of its widget (WidgetId); 0 when it names none.
		/// </summary>
		internal int WidgetType
		{
			get
			{
				int weergave;
				int.TryParse(WidgetId, out weergave);
				return weergave;
			}
		}

		/// <summary>
		/// The application that opens the item.
		/// </summary>
		internal AppDelegate Renderer
		{
			get { return AppDelegate.Instance; }
		}

		/// <summary>
		/// Whether the user may see the item: a visible item is shown to every user.
		/// </summary>
		internal bool ContainsUserId(Guid userId)
		{
			return Visible;
		}

		ApplicationItemData data;

		/// <summary>
		/// The items attached to this one, each holding a data source (a filter, a feed ...).
		/// </summary>
		internal ApplicationItemData Data
		{
			get { return data ?? (data = new ApplicationItemData()); }
			set { data = value; }
		}

		object dataSourceObject;

		/// <summary>
		/// The object the item's data source holds; null for an item made from the definition.
		/// </summary>
		internal object GetDataSourceObject()
		{
			return dataSourceObject;
		}

		/// <summary>
		/// Attaches a new item holding the data source to this one and gives it back.
		/// </summary>
		internal ApplicationItem Add(object dataSource)
		{
			var appItem = new ApplicationItem { Parent = this, dataSourceObject = dataSource };
			Data.collection.Add(appItem);
			return appItem;
		}

		/// <summary>
		/// The data source of type T of the items attached to this one; one is made and attached
		/// when none is.
		/// </summary>
		internal T GetAppItem<T>() where T : class, new()
		{
			var found = Data.collection.Select(a => a.dataSourceObject).OfType<T>().FirstOrDefault();
			if (found != null)
				return found;
			found = new T();
			Add(found);
			return found;
		}

		/// <summary>
		/// The last data source of type T of the items attached to this one that matches; null
		/// when none does.
		/// </summary>
		internal T FindLastAppItem<T>(Func<T, bool> match) where T : class
		{
			return Data.collection.Select(a => a.dataSourceObject).OfType<T>().LastOrDefault(match);
		}

		/// <summary>
		/// An item that a widget makes itself (e.g. the item a row of its list opens): the item
		/// under the parent, showing the widget, known by the name.
		/// </summary>
		public ApplicationItem(ApplicationItem parent, string widget, string name)
		{
			Parent = parent;
			Widget = widget;
			Name = name;
		}

		/// <summary>
		/// An item that a widget makes under its own item, e.g. for a row of its list.
		/// </summary>
		public ApplicationItem(ApplicationItem parent)
		{
			Parent = parent;
		}

		/// <summary>
		/// The item's identifier as text (its property ID, else its id).
		/// </summary>
		internal string ID
		{
			get { return this["ID"] ?? Id.ToString(); }
			set { this["ID"] = value; }
		}

		PromptLayout prompt;

		/// <summary>
		/// The layout a row of the item's list is shown with: the fields its property PromptFields
		/// names (separated by commas); null when it names none.
		/// </summary>
		[XmlIgnore]
		internal PromptLayout Prompt
		{
			get
			{
				if (prompt == null && !string.IsNullOrEmpty(this["PromptFields"]))
					prompt = new GenericPromptLayout(DWKeyValue.FromKeyValue(KeyValue), LocationType.List, new List<string>(), new LayoutTemplate()) {
						PromptFields = this["PromptFields"].Split(',').Select(f => f.Trim()).Where(f => f.Length > 0).ToList()
					};
				return prompt;
			}
			set { prompt = value; }
		}

		ModuleConfiguration moduleConfiguration;

		/// <summary>
		/// The configuration of the module the item's widget belongs to (a Salesforce widget's
		/// connection); made for the item on first use.
		/// </summary>
		[XmlIgnore]
		internal ModuleConfiguration ModuleConfiguration
		{
			get { return moduleConfiguration ?? (moduleConfiguration = ModuleConfiguration.For(this)); }
			set { moduleConfiguration = value; }
		}

		/// <summary>
		/// The address of the app's server: the base of the pages the item's screen shows.
		/// </summary>
		[XmlIgnore]
		internal string ServerURLString
		{
			get { return AppData.Url; }
		}

		CMSListContent source;

		/// <summary>
		/// The content the item shows (e.g. the row of a list it was made for); an empty one until set.
		/// </summary>
		[XmlIgnore]
		internal CMSListContent Source
		{
			get { return source ?? (source = new CMSListContent()); }
			set { source = value; }
		}

		/// <summary>
		/// The screen of the item's widget, showing the content; null when the widget has none.
		/// </summary>
		internal object CreateController(CMSListContent content)
		{
			if (content != null)
				Source = content;
			return LoadViewController();
		}

		/// <summary>
		/// The layout of the item's screen (its setting "TemplateLayout").
		/// </summary>
		internal string TemplateLayout
		{
			get { return this["TemplateLayout"]; }
		}

		/// <summary>
		/// The layout of a row of a list, for an item that stands for a list's row template.
		/// </summary>
		[XmlIgnore]
		internal string Template { get; set; }

		/// <summary>
		/// The item's setting of the name; null when it sets none.
		/// </summary>
		internal string GetSetting(string name) { return this[name]; }

		/// <summary>
		/// Whether a video of the item plays in its page (setting "playoninline").
		/// </summary>
		internal string PlayOnInline { get { return this["playoninline"]; } }

		/// <summary>
		/// What the item's YouTube source lists: "playlist", "playlistitem", "channel" or "video".
		/// </summary>
		internal string YoutubeAggregateType { get { return this["youtubeaggregatetype"]; } }

		/// <summary>
		/// Gives the item the value under the name unless it has one: a text as its setting, any
		/// other value (a web service, a template item, a binding) among its Properties.
		/// </summary>
		internal void AddIfNotExists(string name, object value)
		{
			if (this[name] != null || Properties.ContainsKey(name))
				return;
			if (value is string)
				SetProperty(name, value);
			else
				Properties[name] = value;
		}

		/// <summary>
		/// A comment provider's: a user may delete a comment (its CanDelete property is "true").
		/// </summary>
		internal bool CanDelete
		{
			get { return string.Equals(this["CanDelete"], "true", StringComparison.OrdinalIgnoreCase); }
		}

		/// <summary>
		/// A comment provider's: the address of its comments' REST service (its CMSRestUrl property).
		/// </summary>
		internal string CMSRestUrl
		{
			get { return this["CMSRestUrl"]; }
		}

		/// <summary>
		/// The values the app keeps for the user while it runs, which the item's scripts reach.
		/// </summary>
		internal PreferenceBag Store
		{
			get { return PelveDorProvider.Instance.PreferenceBag; }
		}

		/// <summary>
		/// The start of the application the item runs in (its Instance is the running application's
		/// context).
		/// </summary>
		internal ApplicationStartup Startup
		{
			get { return new ApplicationStartup(); }
		}

		/// <summary>
		/// The item a screen of this item opens its content in: its first child.
		/// </summary>
		internal ApplicationItem SubItem
		{
			get { return children != null && children.Count > 0 ? children[0] : null; }
		}

		/// <summary>
		/// What the item's screen looks up: the first value is the address it shows (its Url).
		/// </summary>
		internal string[] Lookup
		{
			get { return new[] { this["Url"] }; }
			set { this["Url"] = value != null && value.Length > 0 ? value[0] : null; }
		}

		/// <summary>
		/// Gives each child item the content it is opened for (its DataObject) and, when given, what
		/// it looks up.
		/// </summary>
		internal void ChildrenLookup(string[] lookup, object[] dataContext)
		{
			if (children == null)
				return;
			foreach (var child in children)
			{
				child.DataObject = dataContext;
				if (lookup != null)
					child.Lookup = lookup;
			}
		}

		/// <summary>
		/// The item's screen, to be shown in the given navigation controller.
		/// </summary>
		internal UIKit.UIViewController ToController(UIKit.UINavigationController navigationController)
		{
			return LoadViewController(navigationController);
		}

		/// <summary>
		/// Values the item's screens hand to each other by name (e.g. the photo shown).
		/// </summary>
		[XmlIgnore]
		internal Dictionary<string, object> Context { get; } = new Dictionary<string, object>();

		/// <summary>
		/// The data source of type T last attached to the item (the row chosen in its list, or what
		/// its screen was opened with); null when none is.
		/// </summary>
		internal T GetContainedItem<T>() where T : class
		{
			return FindLastAppItem<T>(contained => true);
		}

		/// <summary>
		/// The menu row the item is opened from, and where it routes to.
		/// </summary>
		internal MenuItem MenuItem
		{
			get { return new MenuItem(this); }
		}

		/// <summary>
		/// The name of the item's screen at the backend (its property "Filename").
		/// </summary>
		internal string Filename
		{
			get { return this["Filename"]; }
		}

		/// <summary>
		/// A copy of the item with its own properties; its children and parent are the original's.
		/// </summary>
		internal object Clone()
		{
			var copy = (ApplicationItem)MemberwiseClone();
			copy.CustomProperties = CustomProperties == null ? null : new NameValueCollection(CustomProperties);
			return copy;
		}

		/// <summary>
		/// The value of the item's configuration setting as text, else the default.
		/// </summary>
		internal string GetConfigurationSetting(string key, string defaultValue)
		{
			return Configuration.GetSetting(key) ?? defaultValue;
		}

		/// <summary>
		/// The ids of the application and the project the item belongs to, as set for its work.
		/// </summary>
		internal Guid ApplicationId { get; set; }
		internal Guid ProjectId { get; set; }

		internal string ApplicationItemIdentifier { get { return Id.ToString(); } }

		/// <summary>
		/// The title of the checkout (property CheckoutTitle), else the item's caption.
		/// </summary>
		internal string CheckoutTitle { get { return this["CheckoutTitle"] ?? Caption; } }

		/// <summary>
		/// The item's configuration as JSON (its property "Configuration").
		/// </summary>
		internal string ConfigurationAsString
		{
			get { return this["Configuration"]; }
			set { this["Configuration"] = value; }
		}

		/// <summary>
		/// The values of the item's configuration by name; empty when it has none.
		/// </summary>
		internal ApplicationItemConfiguration Configuration
		{
			get { return new ApplicationItemConfiguration(ConfigurationAsString); }
		}

		/// <summary>
		/// The id of the application the item belongs to; the application's own unless set.
		/// </summary>
		internal Guid ApplicationIdentifier
		{
			get
			{
				Guid id;
				return Guid.TryParse(this["ApplicationIdentifier"], out id) ? id : (Application != null ? Application.Identifier : Guid.Empty);
			}
			set { this["ApplicationIdentifier"] = value.ToString(); }
		}

		/// <summary>
		/// The id of the project the item belongs to (its property "ProjectIdentifier").
		/// </summary>
		internal Guid ProjectIdentifier
		{
			get
			{
				Guid id;
				return Guid.TryParse(this["ProjectIdentifier"], out id) ? id : Guid.Empty;
			}
			set { this["ProjectIdentifier"] = value.ToString(); }
		}

		/// <summary>
		/// The item's own id.
		/// </summary>
		internal Guid Identifier { get { return Id; } }

		/// <summary>
		/// Metrics the item's widget reports with the item.
		/// </summary>
		internal Dictionary<string, object> AdditionalMetrics { get; set; }

		/// <summary>
		/// The item whose way of showing entries the item takes (e.g. the page of a launcher); null when none.
		/// </summary>
		[XmlIgnore]
		internal ApplicationItem AssociatedContainer { get; set; }

		/// <summary>
		/// The widget made for the item; null until one is made.
		/// </summary>
		[XmlIgnore]
		internal object WidgetData { get; set; }

		/// <summary>
		/// A page made from a template of the app definition, opened from the caller.
		/// </summary>
		internal ApplicationItem(object caller, ApplicationItem template, JsonSource source, object id, int index)
		{
			Id = Guid.NewGuid();
			Widget = template.Widget;
			Parent = caller as ApplicationItem;
		}

		/// <summary>
		/// The item's app-definition source (its options).
		/// </summary>
		[XmlIgnore]
		internal JsonSource jsonSource { get { return new JsonSource(this); } }

		/// <summary>
		/// The entries the item holds (its children).
		/// </summary>
		[XmlIgnore]
		internal List<ApplicationItem> OpswerktItemsCollection { get { return Children ?? new List<ApplicationItem>(); } }

		/// <summary>
		/// The entry's name in the app definition.
		/// </summary>
		[XmlIgnore]
		internal string GetElementName { get { return Name; } }

		/// <summary>
		/// The entry's kind (its Enum) as its style.
		/// </summary>
		[XmlIgnore]
		internal int EnumOfKindFromArg2 { get { return Enum; } }

		/// <summary>
		/// The entry's right-hand values: its Count setting (the page size).
		/// </summary>
		[XmlIgnore]
		internal List<ItemValue> ValueRight { get { return new List<ItemValue> { new ItemValue { Value = this["Count"] } }; } }

		/// <summary>
		/// The item's value of the name.
		/// </summary>
		internal string getValueNamed(string name)
		{
			return this[name];
		}

		/// <summary>
		/// The item's page of the item's kind whose setting of the name is the value; null when there
		/// is none.
		/// </summary>
		internal ApplicationItem FetchApplicationItemFromTypeOperator(string typeOperator, string name = null, string value = null)
		{
			return FindApplicationItem(new[] { this }, i => i["TypeOperator"] == typeOperator && (name == null || i[name] == value));
		}

		/// <summary>
		/// The item's entry of the operandi whose response type is the type.
		/// </summary>
		internal ApplicationItem FindApplicationItemByOperandi(string operandi, string responseEntityType)
		{
			return FetchApplicationItemFromTypeOperator(operandi, "ResponseEntityType", responseEntityType);
		}

		/// <summary>
		/// The element the item was read from.
		/// </summary>
		[XmlIgnore]
		internal NamePlate NamePlate { get { return new NamePlate { elm = Widget }; } }

		/// <summary>
		/// The top page the item is under.
		/// </summary>
		internal ApplicationItem FindMainCatalog()
		{
			var item = this;
			while (item.Parent != null)
				item = item.Parent;
			return item;
		}

		/// <summary>
		/// The page this item opens next (set before CallMethod).
		/// </summary>
		[XmlIgnore]
		internal ApplicationItem CalledByItem { get; set; }

		/// <summary>
		/// The texts of a document page: its header, body and footer.
		/// </summary>
		[XmlIgnore]
		internal string txtHeader { get { return Name; } }
		[XmlIgnore]
		internal string txtBody { get { return Description; } }
		[XmlIgnore]
		internal string txtFooter { get { return null; } }

		/// <summary>
		/// Runs the selector on the item's screen: DisplayDocument opens the called page, its
		/// LinksTo (the 4th argument) as its User.
		/// </summary>
		internal void CallMethod(string selector, string[] arguments)
		{
			var page = CalledByItem;
			if (page == null || !selector.StartsWith("DisplayDocument", StringComparison.Ordinal))
				return;
			page["User"] = arguments[3];
			Pelvedor.Application.CurrentWidget?.ShowChild(page);
		}

		/// <summary>
		/// The item whose list this item was opened from.
		/// </summary>
		internal ApplicationItem FindApplicationItem()
		{
			return Parent;
		}

		/// <summary>
		/// The rows the item's screen lists (set by the list when they load).
		/// </summary>
		[XmlIgnore]
		internal System.Collections.IList CollectionAsGenericList { get; set; }

		/// <summary>
		/// The item's kind of display as a number (for a container, an EntryStyle).
		/// </summary>
		internal int Enum { get; set; }

		/// <summary>
		/// The item's file setting: the backend call that gives its video.
		/// </summary>
		internal string File { get { return this["File"]; } }

		/// <summary>
		/// The item itself or the first item under it (depth first) whose setting Operandi names the operation; null when none.
		/// </summary>
		internal ApplicationItem FindApplicationItemByOperandi(string operandi)
		{
			if (this["Operandi"] == operandi)
				return this;
			foreach (var child in children ?? new List<ApplicationItem>())
			{
				var found = child.FindApplicationItemByOperandi(operandi);
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>
		/// The item's upper value setting (ValueMaximum), e.g. the address a Twitter timeline generator reads.
		/// </summary>
		internal string ValueMaximum { get { return this["ValueMaximum"]; } }

		/// <summary>
		/// The items whose screens this item leads to (e.g. a timeline's hashtag list).
		/// </summary>
		[XmlIgnore]
		internal List<ApplicationItem> LinkedViews { get; } = new List<ApplicationItem>();

		/// <summary>
		/// How the item's entry is shown: whether it is visible, and its values (screen names, hashtags) per control state.
		/// </summary>
		[XmlIgnore]
		internal ItemEntryStyle EntryStyle { get; } = new ItemEntryStyle();

		/// <summary>
		/// The item's actions; left and right are the first and the last of them run (null when the item has none).
		/// </summary>
		internal List<AMAction> GetMappedOperations(out Action left, out Action right)
		{
			var operations = actions ?? new List<AMAction>();
			left = operations.Count > 0 ? operations[0].Execute : null;
			right = operations.Count > 0 ? operations[operations.Count - 1].Execute : null;
			return operations;
		}

		WeakCache weakCache;
		UIKit.UIViewController widgetController;
		readonly Dictionary<string, dynamic> argument = new Dictionary<string, dynamic>();

		/// <summary>
		/// What the item keeps without holding it alive: its list and current row by cache id.
		/// </summary>
		internal WeakCache WeakCache
		{
			get { return weakCache ?? (weakCache = new WeakCache(this)); }
		}

		/// <summary>
		/// The values (rows, ids) the screens of the item's tree hand on to each other, by name: one store for
		/// the tree (its top item's), so a screen reads what another one set.
		/// </summary>
		internal Dictionary<string, dynamic> Argument
		{
			get
			{
				var top = this;
				while (top.Parent != null)
					top = top.Parent;
				return top.argument;
			}
		}

		/// <summary>
		/// The item's arguments as given, apart from its data; null routes them to its list's rows.
		/// </summary>
		internal object ArgumentAsIs { get; set; }

		/// <summary>
		/// The item above this one in the app's tree.
		/// </summary>
		internal ApplicationItem ParentApplicationItem
		{
			get { return Parent; }
		}

		/// <summary>
		/// The items under this one, then this one itself, as widgets.
		/// </summary>
		internal List<ApplicationItemWidget> Widgets
		{
			get { return (Children ?? new List<ApplicationItem>()).Concat(new[] { this }).Select(child => new ApplicationItemWidget(child)).ToList(); }
		}

		/// <summary>
		/// The first item of the app's tree whose widget has the name; null when there is none.
		/// </summary>
		internal ApplicationItem GetWidgetByName(string widgetName)
		{
			var found = GetWidgetsByName(widgetName);
			return found.Count == 0 ? null : found[0].ApplicationItem;
		}

		/// <summary>
		/// The signed-in user of the application; null for a guest.
		/// </summary>
		internal ApplicationUser User
		{
			get
			{
				var user = ApplicationUser.CurrentApplicationUser;
				return user != null && user.IsLoggedIn ? user : null;
			}
		}

		/// <summary>
		/// The items of the app's tree (this item's, from its top) whose widget, or which itself, has the name.
		/// </summary>
		internal List<ApplicationItemWidget> GetWidgetsByName(string widgetName)
		{
			var top = this;
			while (top.Parent != null)
				top = top.Parent;
			var found = new List<ApplicationItemWidget>();
			var pending = new Stack<ApplicationItem>();
			pending.Push(top);
			while (pending.Count > 0)
			{
				var item = pending.Pop();
				if (string.Equals(item.Widget, widgetName, StringComparison.OrdinalIgnoreCase) || item.Name == widgetName)
					found.Add(new ApplicationItemWidget(item));
				if (item.Children != null)
					for (int i = item.Children.Count - 1; i >= 0; i--)
						pending.Push(item.Children[i]);
			}
			return found;
		}

		/// <summary>
		/// The item's screen, made on first ask and kept for the item, with the item's data (empty
		/// when it has none yet).
		/// </summary>
		internal object ObjectInstance { get { return widgetController; } }

		/// <summary>
		/// The settings the item's widget takes, by key (a DelegateProperty or an adapter).
		/// </summary>
		internal Dictionary<string, object> WidgetKeys { get; } = new Dictionary<string, object>();

		ApplicationItemStorage storageObject;
		ApplicationItemDataManager dataManager;

		internal ApplicationItemStorage StorageObject { get { return storageObject ?? (storageObject = new ApplicationItemStorage(this)); } }

		/// <summary>
		/// The rows the item shows.
		/// </summary>
		internal ApplicationItemDataManager DataManager { get { return dataManager ?? (dataManager = new ApplicationItemDataManager(this)); } }

		/// <summary>
		/// Hands the item's data of the name (a list of rows, from its data source) to done each
		/// time it arrives, first now; disposing the result stops it.
		/// </summary>
		internal IDisposable AddTrigger(string name, int retryPolicy, EventHandler<CompletedEventArgs> done)
		{
			var active = true;
			DataManager.UpdateValues(() => {
				if (active)
					done(this, new CompletedEventArgs(null, false) { Results = new object[] { new CMSList { Children = DataManager.ContentItems } } });
			});
			return new Disposable(() => active = false);
		}

		/// <summary>
		/// The item's settings by name (its custom information).
		/// </summary>
		internal CustomInformationCollection Attributes { get { return CustomInformation; } }

		/// <summary>
		/// The fields of the row the item shows (its Source).
		/// </summary>
		internal List<DataModel.AMDataField> DataFields { get { return Source.DataFields; } }

		/// <summary>
		/// The value (the row's name) the item stands for.
		/// </summary>
		internal object Wrapped { get { return Source.Name; } }

		/// <summary>
		/// The image of the row's field of the name (an image of the bundle or the cache); null
		/// when it has none.
		/// </summary>
		internal UIKit.UIImage GetApplicationItemImage(string fieldName)
		{
			var name = Source[fieldName] as string;
			return string.IsNullOrEmpty(name) ? null : UIKit.UIImage.FromBundle(name);
		}

		/// <summary>
		/// The app's resources the item names.
		/// </summary>
		internal AppResources GetAppResources()
		{
			return new AppResources();
		}

		internal bool ContainsKey(string key)
		{
			return this[key] != null;
		}

		/// <summary>
		/// The place of the row the item's detail shows, and the row itself (set, its place
		/// follows).
		/// </summary>
		internal int CurrentDetailIndex { get; set; }

		CMSListContent currentListItem;

		internal CMSListContent CurrentListItem
		{
			get { return currentListItem; }
			set
			{
				currentListItem = value;
				var index = DataManager.ContentItems.IndexOf(value);
				if (index >= 0)
					CurrentDetailIndex = index;
			}
		}

		CMSListContent explicitDetailItem;

		/// <summary>
		/// The row the item was made to show: the one given, else the one it holds (see Add).
		/// </summary>
		internal CMSListContent ExplicitDetailItem { get { return explicitDetailItem ?? datasource as CMSListContent; } set { explicitDetailItem = value; } }

		/// <summary>
		/// An item under the parent showing the widget, of the kind given (e.g. a row's detail).
		/// </summary>
		internal static ApplicationItem Create(ApplicationItem parent, string widget, string kind)
		{
			var made = new ApplicationItem(parent, widget, parent.Name + "." + kind);
			made.DataSources = parent.DataSources;
			made.DataManager.ContentItems = parent.DataManager.ContentItems;
			return made;
		}

		/// <summary>
		/// The item's screen is made anew each time it is asked for.
		/// </summary>
		internal static void MakeNotSingleton(ApplicationItem item)
		{
			item.widgetController = null;
		}

		internal UIKit.UIViewController GetWidgetController()
		{
			if (DataSource == null)
				DataSource = new Pelvedor.Widgets.DataList.DLDataContainer(null, this);
			return widgetController ?? (widgetController = LoadViewController());
		}

		/// <summary>
		/// What the item's screen was made with: the item and its arguments.
		/// </summary>
		internal Dictionary<string, object> LastCreateDependenciesInfo
		{
			get
			{
				var info = Arguments == null ? new Dictionary<string, object>() : new Dictionary<string, object>(Arguments);
				info["ApplicationItem"] = this;
				return info;
			}
		}

		/// <summary>
		/// Gives the screen what it needs from the dependencies: its item, when it has none yet.
		/// </summary>
		internal void PassFromCreateDependenciesToObject(Dictionary<string, object> dependencies, object target)
		{
			var widget = target as WidgetBase;
			var item = dependencies == null ? null : dependencies["ApplicationItem"] as ApplicationItem;
			if (widget != null && item != null && widget.ApplicationItem == null)
				widget.ApplicationItem = item;
		}

		/// <summary>
		/// Whether the item's setting of the name is on ("true").
		/// </summary>
		internal bool GetProperty(string name)
		{
			return string.Equals(this[name], "true", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// The item's own data, not kept arguments: a fresh store for its screen's WidgetArgument.
		/// </summary>
		internal Dictionary<string, object> CreateOriginalDataSourceStorage()
		{
			return Arguments == null ? new Dictionary<string, object>() : new Dictionary<string, object>(Arguments);
		}

		/// <summary>
		/// Reads the rows of the item's child of that name again, when its screen is made.
		/// </summary>
		internal void LoadChildItem(string name)
		{
			var child = Children == null ? null : Children.Find(c => c.Name == name);
			var screen = child == null ? null : child.widgetController as WidgetBase;
			if (screen != null)
				screen.RefreshDataSource();
		}

		/// <summary>
		/// Makes the screens of the item's children, on the main loop's next turn when Async is given.
		/// </summary>
		internal void LoadChildItemsAsync(Pelvedor.Widgets.DataList.AMRefreshDataFlags flags)
		{
			Action load = () =>
			{
				if (Children != null)
					foreach (var child in Children.ToArray())
						child.GetWidgetController();
			};
			if (flags.HasFlag(Pelvedor.Widgets.DataList.AMRefreshDataFlags.Async))
				UIKit.UIApplication.SharedApplication.BeginInvokeOnMainThread(load);
			else
				load();
		}

		/// <summary>
		/// The address of the app's server (the portal's).
		/// </summary>
		internal string ApplicationUrl
		{
			get { return LaunchHelper.PortalUrl; }
		}

		/// <summary>
		/// The authorization the app's calls to its server send: the app's id.
		/// </summary>
		internal string ApplicationCredentials
		{
			get
			{
				var application = IoC.ServiceLocator.Get<ApplicationContext>()?.Application;
				return application == null ? null : "App " + application.AppInternalId;
			}
		}

		/// <summary>
		/// The key of the item's name in the app's texts.
		/// </summary>
		internal string LocalizedItemName
		{
			get { return Name; }
		}

		/// <summary>
		/// The identifier the customer gave the item (its "CustomerIdentifier" property), else its name.
		/// </summary>
		internal string CustomerIdentifier
		{
			get { return this["CustomerIdentifier"] ?? Name; }
		}

		/// <summary>
		/// Whether the data of the item's children is to be read again.
		/// </summary>
		internal bool NeedsToLoadChildItemData { get; set; }

		/// <summary>
		/// The item of the tree whose widget is of the name (the item a data source is known by); null when none.
		/// </summary>
		internal ApplicationItem GetDataSourceByIdentifier(string identifier)
		{
			return TreeItems().FirstOrDefault(i => i.Widget == identifier || i.Name == identifier);
		}

		/// <summary>
		/// The tab bar controller the app's screens are shown in; null when they are in none.
		/// </summary>
		internal TabbarController GetTabbarController()
		{
			UIKit.UIViewController controller = GetRootController();
			while (controller != null && !(controller is TabbarController))
				controller = controller is UIKit.UINavigationController navigation ? navigation.TopViewController : controller.PresentedViewController;
			return controller as TabbarController;
		}

		/// <summary>
		/// The service of the type the item keeps (e.g. its chat presence); null when it keeps none.
		/// </summary>
		internal T GetChild<T>() where T : class
		{
			object value;
			return Properties.TryGetValue(typeof(T).Name, out value) ? value as T : null;
		}

		/// <summary>
		/// The arguments the items of the tree whose screen is of the type were made with, those the condition
		/// takes.
		/// </summary>
		internal List<Dictionary<string, object>> GetDependecyCreatedArguments(Type controllerType, Func<Dictionary<string, object>, bool> condition)
		{
			return GetDependecyCreatedArguments(controllerType).Where(condition).ToList();
		}

		/// <summary>
		/// The controller at the root of the app's window.
		/// </summary>
		internal UIKit.UIViewController GetRootController()
		{
			var window = UIKit.UIApplication.SharedApplication.KeyWindow;
			return window == null ? null : window.RootViewController;
		}

		/// <summary>
		/// The rows handed to the item of the tree whose screen is of the type.
		/// </summary>
		internal Dictionary<string, dynamic> GetDependecyArguments(Type controllerType)
		{
			var item = TreeItems().FirstOrDefault(i => i.ControllerType == controllerType);
			return item == null ? new Dictionary<string, dynamic>() : item.Argument;
		}

		/// <summary>
		/// The arguments the items of the tree whose screen is of the type were made with.
		/// </summary>
		internal List<Dictionary<string, object>> GetDependecyCreatedArguments(Type controllerType)
		{
			return TreeItems().Where(i => i.ControllerType == controllerType && i.Arguments != null).Select(i => i.Arguments).ToList();
		}

		IEnumerable<ApplicationItem> TreeItems()
		{
			var top = this;
			while (top.Parent != null)
				top = top.Parent;
			var pending = new Stack<ApplicationItem>();
			pending.Push(top);
			while (pending.Count > 0)
			{
				var item = pending.Pop();
				yield return item;
				if (item.Children != null)
					foreach (var child in item.Children)
						pending.Push(child);
			}
		}

		/// <summary>
		/// Runs a script step on the item; the step acts on what it names.
		/// </summary>
		internal Scripting.ItemAddingOrRemovingScriptingInfo Do(Scripting.ItemAddingOrRemovingScriptingInfo step)
		{
			return step;
		}

		string tag;
		Options runOptions;

		/// <summary>
		/// The tag the item is found by: the one set, else its "Tag" property, else its name.
		/// </summary>
		internal string Tag { get { return tag ?? this["Tag"] ?? Name; } set { tag = value; } }

		/// <summary>
		/// The tag of the item that running this one opens (none: it opens itself).
		/// </summary>
		internal string TargetTag { get; set; }

		/// <summary>
		/// The logic action run with the item: the arguments it hands to the item it opens.
		/// </summary>
		internal Logic.Actions.Action Action { get; set; }

		/// <summary>
		/// Why the last run failed; null when it did not.
		/// </summary>
		internal string Error { get; private set; }

		/// <summary>
		/// The item of the tag in the item's tree or the application; null when there is none.
		/// </summary>
		internal ApplicationItem GetChildByTag(string tag)
		{
			var items = TreeItems().Concat(Stories.CurrentStory()?.FlattenedForEach() ?? Enumerable.Empty<ApplicationItem>());
			return items.FirstOrDefault(i => i.Tag == tag);
		}

		/// <summary>
		/// Sets the options of the item's next run (its string arguments) from the widget that runs it.
		/// </summary>
		internal void Do(System.Action<Options> configure, WidgetBase instance)
		{
			runOptions = new Options();
			configure(runOptions);
		}

		/// <summary>
		/// Runs the item's logic action: opens the item of its TargetTag (itself when it names none) and
		/// hands on the action's arguments and the options' string arguments under their names. A target
		/// that is not there is the run's Error.
		/// </summary>
		internal void Run()
		{
			var target = string.IsNullOrEmpty(TargetTag) ? this : GetChildByTag(TargetTag);
			if (target == null)
			{
				Error = "There is no item tagged " + TargetTag;
				return;
			}
			Error = null;
			var values = target.Argument;
			if (Action != null && Action.Args != null)
				foreach (var arg in Action.Args)
					values[arg.Name] = arg.Value;
			if (runOptions != null && runOptions.StringArgs != null)
				foreach (var arg in runOptions.StringArgs)
					values[arg.Key] = arg.Value();
			ApplicationContext.NavigateOrPushItem(target);
		}

		/// <summary>
		/// A value the code set on the item (Set), else its property of that name; null when neither.
		/// </summary>
		internal object Get(string name)
		{
			object value;
			return Properties.TryGetValue(name, out value) ? value : this[name];
		}

		/// <summary>
		/// The value under name; when there is none, the given value is set and returned.
		/// </summary>
		internal object Get(string name, object value)
		{
			var stored = Get(name);
			if (stored != null)
				return stored;
			Set(name, value);
			return value;
		}

		internal void Set(string name, object value)
		{
			Properties[name] = value;
		}

		/// <summary>
		/// The item's theme values (Title, Content, Image ...) that its screens show.
		/// </summary>
		internal Style ThemeValues
		{
			get { return themeValues ?? (themeValues = new Style(0, null)); }
		}

		Style themeValues;

		/// <summary>
		/// The description of the remote content the item's data comes from.
		/// </summary>
		internal MCD MCD { get; set; }

		/// <summary>
		/// The object the item holds as its data source (see Add).
		/// </summary>
		internal object datasource
		{
			get { return dataSourceObject; }
			set { dataSourceObject = value; }
		}

		/// <summary>
		/// The rows the item holds under the key (e.g. Constants.PAYLOAD_NAME); null when none.
		/// </summary>
		internal object ChildrenForKey(string key)
		{
			return Get(key);
		}

		/// <summary>
		/// What the item's data source is to the item it is attached to.
		/// </summary>
		internal ClaimType Claim { get; set; }

		/// <summary>
		/// The items under this one that show the widget (or have the name).
		/// </summary>
		internal List<ApplicationItem> FindAppItems(string widget)
		{
			var found = new List<ApplicationItem>();
			foreach (var child in Children ?? new List<ApplicationItem>())
			{
				if (string.Equals(child.Widget, widget, StringComparison.OrdinalIgnoreCase) || child.Name == widget)
					found.Add(child);
				found.AddRange(child.FindAppItems(widget));
			}
			return found;
		}

		/// <summary>
		/// The nearest item above this one whose data source is a T and that matches; null when none is.
		/// </summary>
		internal ApplicationItem FindParent<T>(Func<ApplicationItem, bool> match) where T : class
		{
			for (var p = Parent; p != null; p = p.Parent)
				if (p.Data.DataSource is T && match(p))
					return p;
			return null;
		}
	}
}
