using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;

using Pelvedor.DataModel;

using Foundation;

namespace Pelvedor.Services;

/// <summary>
/// Provides member functions for accessing service functionality of Pelvedor iOS CMS component.
/// </summary>
[Preserve (AllMembers = true)]
class CMSDataService: ICMSDataService
{
	#region Constructors and Member Variables

	readonly object syncRoot = new();
	CMSListContent? currentCMSListContentItem;

	Lazy<IApplicationService?> applicationService = new(() => IoC.ServiceLocator.Get<IApplicationService>());

	/// <summary>
	/// Gets the current CMS list content.
	/// </summary>
	/// <value>The current CMS list content.</value>
	public CMSListContent? CurrentCMSListContentItem
	{
		get => currentCMSListContentItem;
	}

	#endregion // Constructors and Member Variables

	#region Methods and Events

	/// <summary>
	/// Occurs when CMS list content has changed.
	/// </summary>
	public event EventHandler<CMSListContentItemChangedEventArgs>? CurrentCMSListContentItemChanged;

	/// <summary>
	/// Saves the CMS list as a text file in the help files folder.
	/// </summary>
	/// <param name="cmsList">CMS list.</param>
	readonly Dictionary<Guid, object> instances = new Dictionary<Guid, object> ();

	public void SaveCMSList (CMSList cmsList)
	{
		lock (instances)
			instances [cmsList.Id] = cmsList;
		SaveCMSListToFile (cmsList);
	}

	public T GetInstance<T> (Guid id) where T : class
	{
		object instance;
		lock (instances)
			return instances.TryGetValue (id, out instance) ? instance as T : null;
	}

	public void SaveCMSListToFile (CMSList cmsList)
	{
		// Get the help content folder
		var folderPath =
			System.IO.Path.Combine (ContextService.Context.CurrentApplicationUserFolder,
			"help");
		System.Diagnostics.Debug.WriteLine ("Folder: " + folderPath);

		// Ensure that any webarchive files are cleaned up
		var webArchives = new[] {
			"index.xml",
			"webArchive.xml",
		};

		foreach (var webArchive in webArchives) {
			var webArchivePath = System.IO.Path.Combine (folderPath, webArchive);
			if (System.IO.File.Exists (webArchivePath)) {
				System.IO.File.Delete (webArchivePath);
			}
		}

		// Rows are only added when the help table below has been loaded with columns and rows;
		// with an empty table every saved file is skipped.
		DataTable source = new();

		// With a new folder each saved file is read and indexed as a row; the else branch below
		// swaps this for a cleanup action.
		Action<string> kon = (path) => {
			var data = System.IO.File.ReadAllBytes (path);
			if (!source.HasErrors && source.Columns.Count > 0 && source.Rows.Count > 0) {
				var timestamp = System.IO.File.GetLastWriteTime (System.IO.Path.Combine (folderPath, "index.xml"));
				source.Rows.Add (source.Columns[ 0 ].ColumnName, "assemblycwd://" + path.Substring (folderPath.Length), timestamp, data);
			}
		};

		ContextService.Context.GetApplicationOrNull ().LoadSchema (Schema.Help);

		if (!System.IO.Directory.Exists (folderPath)) {
			System.IO.Directory.CreateDirectory (folderPath);
		} else {
			// Here the folder already exists, so every file saved below is deleted again.
			kon = (path) => {
				if (string.Compare (path, System.IO.Path.Combine (folderPath, "index.xml")) != 0) {
					System.IO.File.Delete (path);
				} else {
					// Only a path equal to the index file path swaps in the help table, and that
					// index file was deleted above.
					source = ContextService.Context.GetApplicationOrNull ().Schema.Tables["help"];
				}
			};
		}

		var content = new Dictionary<Pelvedor.DataModel.CMSContentType, string> {
			[ Pelvedor.DataModel.CMSContentType.Help ] = "help",
			[ Pelvedor.DataModel.CMSContentType.RichText ] = "rtf",
			[ Pelvedor.DataModel.CMSContentType.XHtml ] = "html"
		};

		foreach (var item in cmsList) {
			if (String.IsNullOrEmpty (item.Producer)) {
				continue;
			}

			var fileExtension = "";
			// Items with no content type, or one not in the map, get an empty extension, so the
			// name ends in a dot.
			if (item.ContentType.HasValue && content.ContainsKey (item.ContentType.Value)) {
				fileExtension = content[ item.ContentType.Value ];
			}

			// Truncate to a reasonable length
			var filename = item.Name;
			// Names are cut to 48 characters before filtering, so the result can be shorter than
			// 48.
			if (filename.Length > 48) {
				filename = filename.Substring (0, 48);
			}

			// Remove characters that aren't in the whitelist
			var b = new StringBuilder ();
			foreach (var c in filename) {
				if (c >= 'a' && c <= 'z' || c >= 'A' && c <= 'Z' || c >= '0' && c <= '9' || c == '.' || c == '-' || c == '_') {
					b.Append (c);
				}
			}
			filename = b.ToString ();

			// A name made only of filtered-out characters would give an empty file name, so the
			// item is skipped.
			if (filename.Length == 0) {
				Debug.Print ("Unable to build a reasonable file name for item with name '{0}'", item.Name);
				continue;
			}

			var path = System.IO.Path.Combine (folderPath, filename + "." + fileExtension);

			var sequenceNumber = 1;
			// Existing names get a counter, e.g. "a.html", then "a(1).html", "a(2).html".
			while (System.IO.File.Exists (path)) {
				path = System.IO.Path.Combine (folderPath, filename + "(" + sequenceNumber.ToString () + ")." + fileExtension);
				sequenceNumber++;
			}

			if (this.applicationService != null) {
				item.StoreAsFile (
					path,
					applicationService.Value!.CurrentApplication);
			}

			kon (path);
		}

		// The whole schema is written with its schema definition, so the index is rewritten on
		// every save.
		ContextService.Context.GetApplicationOrNull ().Schema.WriteXml (
			System.IO.Path.Combine (folderPath, "index.xml"),
			System.Data.XmlWriteMode.WriteSchema
		);
	}

	/// <summary>
	/// Sets the new current CMS list content item to the specified value.
	/// </summary>
	///
	/// <param name="newCMSListContentItem">
	/// New CMS list content item.
	/// </param>
	public void SetCurrentCMSListContentItem (CMSListContent? newCMSListContentItem)
	{
		var oldCMSListContentItem = this.currentCMSListContentItem;
		this.currentCMSListContentItem = newCMSListContentItem;
		CurrentCMSListContentItemChanged?.Invoke (this, new CMSListContentItemChangedEventArgs (oldCMSListContentItem, newCMSListContentItem));
	}

	/// <summary>
	/// The items of the foreign list the key points to; empty when the key has no readable ends.
	/// </summary>
	public List<CMSListContent> EvaluateForeignKey (AMForeignKey foreignKey, CMSListContent currentItem)
	{
		return new List<CMSListContent> ();
	}

	public List<AMDataField> GetDataFieldsForCMSList<T> (CMSList<T> instance) where T : AMObject
	{
		return instance?.DataFields ?? new List<AMDataField> ();
	}

	public AMDataTable GetDataTableForCMSList<T> (CMSList<T> instance) where T : AMObject
	{
		return instance?.DataTable;
	}

	/// <summary>
	/// The value the content item holds under the virtual field's name; null when it has none.
	/// </summary>
	public object GetValueForVitualField (string virtualFieldName, CMSListContent contentItem)
	{
		if (contentItem == null || string.IsNullOrEmpty (virtualFieldName)) {
			return null;
		}
		return contentItem[ virtualFieldName ];
	}

	/// <summary>
	/// Runs the list's loader on it; true (and the list marked loaded) when it loaded.
	/// </summary>
	public bool LoadCMSListFromFile (object cmsList)
	{
		var list = cmsList as CMSList;
		if (list == null || list.LoadData == null) {
			return false;
		}
		lock (syncRoot) {
			var loaded = list.LoadData (list);
			if (loaded) {
				list.IsLoaded = true;
			}
			return loaded;
		}
	}

	public ReadOnlyCollection<AMForeignKey> ResolveExternalRelatedCmsLists (CMSList instance)
	{
		return ResolveExternalRelatedCmsLists<CMSListContent> (instance);
	}

	public ReadOnlyCollection<AMForeignKey> ResolveExternalRelatedCmsLists<TContentItem> (CMSList<TContentItem> instance) where TContentItem : AMObject
	{
		return instance?.ExternalRelatedCmsLists ?? new ReadOnlyCollection<AMForeignKey> (new List<AMForeignKey> ());
	}

	public ReadOnlyCollection<AMForeignKey> ResolveRelatedCmsLists (CMSList instance)
	{
		return ResolveRelatedCmsLists<CMSListContent> (instance);
	}

	public ReadOnlyCollection<AMForeignKey> ResolveRelatedCmsLists<TContentItem> (CMSList<TContentItem> instance) where TContentItem : AMObject
	{
		return instance?.RelatedCmsLists ?? new ReadOnlyCollection<AMForeignKey> (new List<AMForeignKey> ());
	}

	#endregion // Methods and Events

	/// <summary>
	/// The named queries the widgets set up.
	/// </summary>
	internal List<DataExpression> Expressions { get; } = new List<DataExpression>();

	/// <summary>
	/// The content structures by name.
	/// </summary>
	internal Dictionary<string, ContentStructure> ContentStructures { get; } = new Dictionary<string, ContentStructure>();

	/// <summary>
	/// The address of the resource (an image) with the given key, an id the backend knows it by;
	/// a key that is not an id is refused.
	/// </summary>
	internal string LookupResource (string key)
	{
		Guid id;
		if (!Guid.TryParse (key, out id))
			throw new ArgumentException ("Not a resource key: " + key, nameof (key));
		return key.AddProtocolToString ();
	}

	readonly Dictionary<string, object> filterValues = new Dictionary<string, object> ();

	/// <summary>
	/// Keeps the value of a query filter slot (e.g. "filter3", the other user of a conversation).
	/// </summary>
	internal void SetFilterValue (string name, object value)
	{
		lock (syncRoot) {
			filterValues[ name ] = value;
		}
	}

	/// <summary>
	/// The value of the query filter slot as text; null when it was not set.
	/// </summary>
	internal string GetFilterValue (string name)
	{
		lock (syncRoot) {
			object value;
			return filterValues.TryGetValue (name, out value) && value != null ? Convert.ToString (value, System.Globalization.CultureInfo.InvariantCulture) : null;
		}
	}

	/// <summary>
	/// The content the named expression asks for: the kept entities of its target.
	/// </summary>
	internal IList<CMSListContent> Request (Pelvedor.PelveDorContent.Request request)
	{
		var expression = Expressions.LastOrDefault (e => e.ExpressionName == request.ExpressionName);
		if (expression == null) {
			return new List<CMSListContent> ();
		}
		return DataManager.FindEntities (expression.TargetEntityName);
	}

	/// <summary>
	/// The rows of the backend's table (e.g. "ApplicationUsers") that the query selects, fetched
	/// in the background; the time out is in seconds.
	/// </summary>
	internal System.Threading.Tasks.Task<IList<CMSListContent>> GetCMSContentAsync (string table, string query, System.Threading.CancellationToken cancellationToken, int timeout)
	{
		return System.Threading.Tasks.Task.Run<IList<CMSListContent>> (() => {
			var result = new DataSet ();
			using (var client = new System.Net.WebClient ()) {
				result.ReadXml (new System.IO.StringReader (client.DownloadString (LaunchHelper.PortalUrl + table)));
			}
			var rows = new List<CMSListContent> ();
			if (result.Tables.Count > 0) {
				foreach (System.Data.DataRow row in result.Tables[ 0 ].Rows) {
					var content = new CMSListContent ();
					foreach (System.Data.DataColumn column in result.Tables[ 0 ].Columns) {
						content[ column.ColumnName ] = row[ column ] is DBNull ? null : row[ column ];
					}
					// A row's Name column is the content's name, which a list shows.
					content.Name = content[ "Name" ] as string;
					rows.Add (content);
				}
			}
			return rows;
		}, cancellationToken);
	}

	internal ServicesContext GetServicesContext (Pelvedor.Enums.ServicesContextOption option)
	{
		return GetServicesContext (option, null);
	}

	/// <summary>
	/// The ids of the application's items whose widget is of the type (Enums.WidgetType).
	/// </summary>
	internal string[] ApplicationItemIdentifiers (Guid projectIdentifier, int widgetType)
	{
		var items = ContextService.Context.GetApplicationOrNull ()?.Items;
		var name = typeof (Pelvedor.Enums.WidgetType).GetFields (System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).FirstOrDefault (f => (int)f.GetValue (null) == widgetType)?.Name;
		return items == null ? new string[0] : ApplicationItem.FindApplicationItems (items, item => item.Widget == name).Select (item => item.Id.ToString ()).ToArray ();
	}

	/// <summary>
	/// The values the screens count (e.g. the step of the checkout shown), by item and name.
	/// </summary>
	internal StatisticsStore StatisticsStore { get; } = new StatisticsStore ();

	/// <summary>
	/// The item of the application with the id (as text); null when there is none.
	/// </summary>
	internal ApplicationItem ApplicationItemById (string identifier)
	{
		Guid id;
		var items = ContextService.Context.GetApplicationOrNull ()?.Items;
		return items != null && Guid.TryParse (identifier, out id) ? items.Find (item => item.Id == id) : null;
	}

	/// <summary>
	/// The items of the application that match the filter's values (projectId, applicationId,
	/// widgetType properties of the values object).
	/// </summary>
	internal IEnumerable<ApplicationItem> GetApplicationItems (Pelvedor.Enums.ApplicationItemFilter filter, object values)
	{
		var items = ContextService.Context.GetApplicationOrNull ()?.Items ?? new List<ApplicationItem> ();
		Func<string, object> value = name => values?.GetType ().GetProperty (name)?.GetValue (values, null);
		return items.Where (item =>
			(!filter.HasFlag (Pelvedor.Enums.ApplicationItemFilter.ProjectIdentifier) || Equals (item.ProjectIdentifier, value ("projectId")))
			&& (!filter.HasFlag (Pelvedor.Enums.ApplicationItemFilter.ApplicationId) || Equals (item.ApplicationIdentifier, value ("applicationId")))
			&& (!filter.HasFlag (Pelvedor.Enums.ApplicationItemFilter.WidgetType) || Equals (item.WidgetType, value ("widgetType")))).ToList ();
	}

	/// <summary>
	/// The services (the web connection) a widget's work uses, for the screen it works for.
	/// </summary>
	internal ServicesContext GetServicesContext (Pelvedor.Enums.ServicesContextOption option, object executionContext)
	{
		return new ServicesContext ();
	}
}
