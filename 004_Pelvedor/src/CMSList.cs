using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Pelvedor.DataModel;

namespace Pelvedor
{
	/// <summary>
	/// Non generic version of CMSList.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay(@"CMS List: {Name}", Name = @"{Name}")]
	[Foundation.Preserve(AllMembers = true)]
	internal class CMSList : CMSList<CMSListContent>
	{
		/// <summary>
		/// The rows of the list (the list itself); set, they replace its rows.
		/// </summary>
		internal List<CMSListContent> Children
		{
			get { return this; }
			set { if (!ReferenceEquals(value, this)) { Clear(); AddRange(value); } }
		}

		/// <summary>
		/// Keeps only the rows that match.
		/// </summary>
		internal void FilterChildren(System.Func<CMSListContent, bool> keep)
		{
			RemoveAll(row => !keep(row));
		}

		/// <summary>
		/// Moves the rows without a name (empty in their scope) out of the list into the given one.
		/// </summary>
		internal void FilterRemoveEmptyScopedItems(List<CMSListContent> removed)
		{
			removed.AddRange(this.Where(row => string.IsNullOrEmpty(row.Name) && string.IsNullOrEmpty(row["name"] as string)));
			RemoveAll(removed.Contains);
		}

		/// <summary>
		/// The rows of the document (a data set's XML) at the path or file address; none when it
		/// is missing.
		/// </summary>
		internal static List<CMSListContent> LoadFrom(string path)
		{
			System.Uri uri;
			if (path != null && System.Uri.TryCreate(path, System.UriKind.Absolute, out uri) && uri.IsFile)
				path = uri.LocalPath;
			if (path == null || !System.IO.File.Exists(path))
				return new List<CMSListContent>();
			var data = new System.Data.DataSet();
			data.ReadXml(path);
			var rows = data.TableDeserialize<CMSList>();
			return rows == null ? new List<CMSListContent>() : rows.ToList();
		}

		/// <summary>
		/// The application item name under which lists filled by a web service are cached (the
		/// "Webservice" widget).
		/// </summary>
		internal const string WebserviceName = "Webservice";

		public CMSList()
		{
		}

		/// <summary>
		/// The passed applicationItem is not stored, so this behaves the same as the parameterless
		/// constructor.
		/// </summary>
		public CMSList(ApplicationItem applicationItem)
		{
		}

		[Obfuscation(Exclude = true)]
		public new CMSListContent First { get; }

		ListFilters filters = new ListFilters();
		List<AMDataField> fields = new List<AMDataField>();

		/// <summary>
		/// Where the list takes its rows from.
		/// </summary>
		internal ListDataBinding DataBinding { get; set; }

		internal List<AMDataField> Fields { get { return fields; } }

		/// <summary>
		/// How a text search over the list is made.
		/// </summary>
		internal ListFilters Filters { get { return filters; } }

		/// <summary>
		/// The connector that fills the list; null for a list filled in place.
		/// </summary>
		internal ConnectorBase OwnDataConnector { get; set; }

		/// <summary>
		/// The page that shows the list.
		/// </summary>
		internal WidgetBase ParentPage { get; set; }

		/// <summary>
		/// The order the list's rows are first shown in; null when they keep the order they came
		/// in.
		/// </summary>
		internal System.Collections.ObjectModel.Collection<SortExpression<CMSListContent>> InitialSort { get; set; }

		/// <summary>
		/// The condition the rows were loaded with; empty when they are unfiltered.
		/// </summary>
		internal string Condition { get; set; }

		/// <summary>
		/// The list's id (a new one for each list made).
		/// </summary>
		internal System.Guid Id { get; set; } = System.Guid.NewGuid ();

		/// <summary>
		/// The name of the content type of the list's rows (e.g. "DWAlbum").
		/// </summary>
		internal string ListContentTypeName { get; set; }

		/// <summary>
		/// The id of what the list targets (ListTargets' TargetId).
		/// </summary>
		internal string ListTarget { get; set; }

		/// <summary>
		/// The list's filter as written: pieces "Field=value" or "Field=@Property", comma separated.
		/// </summary>
		internal string Filter { get; set; } = string.Empty;

		/// <summary>
		/// The values the list is opened with, by name.
		/// </summary>
		internal ListParameters Parameters { get; } = new ListParameters ();

		/// <summary>
		/// The rows of the list as loaded, with the condition they were loaded with.
		/// </summary>
		internal CMSList GetDataSource()
		{
			return this;
		}

		[Obfuscation(Exclude = true)]
		public new CMSListContent Last { get; }

		/// <summary>
		/// The cache id under which an item's list is kept (WeakCache).
		/// </summary>
		internal static string CreateCacheId()
		{
			return "CMSList";
		}

		/// <summary>
		/// The name of the table the list was read from.
		/// </summary>
		internal string TableName
		{
			get { return Name; }
		}

		/// <summary>
		/// The list that rows built from content templates were made from (the list of the data they
		/// belong to); null when no row is built.
		/// </summary>
		public static explicit operator CMSList(List<List<List<Widgets.DataList.DLContent>>> rows)
		{
			var cell = rows == null ? null : rows.SelectMany(row => row).SelectMany(column => column).FirstOrDefault(content => content != null && content.DataContainer != null);
			return cell == null ? null : cell.DataContainer.CMSList;
		}

		/// <summary>
		/// The fields of the list's first row (a list read with a limit of one is that row).
		/// </summary>
		internal ContentProperties Properties
		{
			get { return (Count > 0 ? this[0] : new CMSListContent()).Properties; }
		}

		/// <summary>
		/// Marks a list whose detail template is missing, or is being downloaded.
		/// </summary>
		internal const string DetailTemplateError = "<!-- no detail template -->";

		/// <summary>
		/// The layout of a row's detail page; null when the list gives none.
		/// </summary>
		internal string DetailTemplate { get; set; }

		/// <summary>
		/// Whether the list's rows can go into the cart.
		/// </summary>
		internal bool HasCheckout { get; set; }

		/// <summary>
		/// The row whose contents the list's rows are shown with; null when the list gives none.
		/// </summary>
		internal CMSListContent Template { get; set; }

		/// <summary>
		/// Settings of a social feed kept with the list: the page size of its posts and whether
		/// posts may be commented on, liked and shown with big pictures (2 is on).
		/// </summary>
		internal int pagingnumber { get; set; }

		internal int postcomment { get; set; }

		internal int postlike { get; set; }

		internal int postphoto { get; set; }

		/// <summary>
		/// The rows of the list.
		/// </summary>
		internal IList<CMSListContent> Content
		{
			get { return this; }
		}

		static ApplicationInfo listsApplication;
		static List<CMSList> lists = new List<CMSList>();

		/// <summary>
		/// The lists of the application that runs (its context's): a beacon list (BeaconService) for each of its
		/// IBeacon items, its rows the item's children with their values, made once for each
		/// application that runs.
		/// </summary>
		internal static List<CMSList> Lists
		{
			get
			{
				var context = IoC.ServiceLocator.Get<ApplicationContext>();
				var app = context == null ? null : context.Application;
				if (app != listsApplication)
				{
					listsApplication = app;
					lists = new List<CMSList>();
					if (app != null && app.Items != null)
					{
						foreach (var item in app.Items.FindAll(i => i.Widget == "IBeacon"))
						{
							var list = new BeaconService(item) { Name = item.Name };
							if (item.Children != null)
								foreach (var child in item.Children)
								{
									var row = new CMSListContent { Name = child.Name };
									if (child.CustomProperties != null)
										foreach (string key in child.CustomProperties)
											row[key] = child.CustomProperties[key];
									list.Add(row);
								}
							lists.Add(list);
						}
					}
				}
				return lists;
			}
		}

		/// <summary>
		/// Stores each row at the portal.
		/// </summary>
		internal void Save()
		{
			foreach (var content in this)
				content.Save();
		}
	}
}
