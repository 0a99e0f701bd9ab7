using System.Linq;

using Pelvedor.DataModel;
using Pelvedor.Widgets.DataList;

namespace Pelvedor
{
	/// <summary>
	/// The content the screens show: the CMS list of an item, from its web service at the portal
	/// or from the item itself.
	/// </summary>
	partial class DataManager
	{
		static readonly DataManager instance = new DataManager();

		internal static DataManager Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// How the content read is kept on the device.
		/// </summary>
		internal static PersistentCachingStrategy CachingStrategy { get; set; }

		/// <summary>
		/// The rows of the item: its web service's answer (kept by the data service, so shown
		/// offline too), else the records of its lists and its children. An answer that cannot be
		/// had gives the item's own rows.
		/// </summary>
		internal CMSList GetCMSList(ApplicationItem item)
		{
			var list = new CMSList();
			if (item == null)
				return list;
			var webService = new DLSettings(item).WebService;
			if (webService != null)
			{
				var data = Pelvedor.IoC.ServiceLocator.Get<Pelvedor.Services.IExternalCMSDataService>().Execute(webService, false);
				var rows = data == null ? null : data.TableDeserialize<CMSList>();
				if (rows != null)
				{
					list.AddRange(rows.Where(r => r != null));
					return list;
				}
			}
			list.AddRange(DLSettings.LoadData(item));
			return list;
		}

		/// <summary>
		/// Whether the item's submenu may open no more screens: its property SubmenuLimit is the
		/// number of its children that may be opened, and its visible children are more.
		/// </summary>
		internal bool SubmenuLimitReached(ApplicationItem item)
		{
			int limit;
			if (item == null || item.Children == null || !int.TryParse(item["SubmenuLimit"], out limit))
				return false;
			return item.Children.Count(c => c.Visible) > limit;
		}

		static readonly System.Collections.Generic.List<CMSListContent> removedContent = new System.Collections.Generic.List<CMSListContent>();

		/// <summary>
		/// When the data was last asked for; MinValue makes the next load ask for all of it.
		/// </summary>
		internal static System.DateTime LastRequestTime { get; set; }

		/// <summary>
		/// Marks the row removed in memory; Update makes it final. No row fails.
		/// </summary>
		internal static ResultCode Remove(CMSListContent item)
		{
			if (item == null)
				return ResultCode.Failed;
			lock (removedContent)
				removedContent.Add(item);
			return ResultCode.Succeeded;
		}

		/// <summary>
		/// Makes the removals done in memory final.
		/// </summary>
		internal static ResultCode Update()
		{
			lock (removedContent)
				removedContent.Clear();
			return ResultCode.Succeeded;
		}

		internal static void ClearCache()
		{
			CacheRegistry.Clear();
		}

		internal static void ResetLastRequestTime()
		{
			LastRequestTime = System.DateTime.MinValue;
		}

		static readonly System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<CMSListContent>> entities = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<CMSListContent>>();

		/// <summary>
		/// The kept feeds of each class of content (e.g. "CMSListContent"), by class name.
		/// </summary>
		internal static readonly ClassContainerCollection ClassContainers = new ClassContainerCollection();

		/// <summary>
		/// Keeps the rows as the entities of the type (e.g. "ApplicationUser"), in place of an entity
		/// with the same Identifier field.
		/// </summary>
		internal static void AddEntities(string typeName, System.Collections.Generic.IEnumerable<CMSListContent> rows)
		{
			lock (entities)
			{
				System.Collections.Generic.List<CMSListContent> kept;
				if (!entities.TryGetValue(typeName, out kept))
					entities[typeName] = kept = new System.Collections.Generic.List<CMSListContent>();
				foreach (var row in rows)
				{
					var identifier = System.Convert.ToString(row["Identifier"]);
					kept.RemoveAll(entity => string.Equals(System.Convert.ToString(entity["Identifier"]), identifier, System.StringComparison.OrdinalIgnoreCase));
					kept.Add(row);
				}
			}
		}

		/// <summary>
		/// The kept entity of the type whose Identifier field is the identifier (in any case); null
		/// when there is none.
		/// </summary>
		internal static CMSListContent FindEntity(string typeName, string identifier)
		{
			if (identifier == null)
				return null;
			lock (entities)
			{
				System.Collections.Generic.List<CMSListContent> kept;
				return entities.TryGetValue(typeName, out kept) ? kept.Find(entity => string.Equals(System.Convert.ToString(entity["Identifier"]), identifier, System.StringComparison.OrdinalIgnoreCase)) : null;
			}
		}

		/// <summary>
		/// The kept entities of the type; empty when there are none.
		/// </summary>
		internal static System.Collections.Generic.IList<CMSListContent> FindEntities(string typeName)
		{
			lock (entities)
			{
				System.Collections.Generic.List<CMSListContent> kept;
				return typeName != null && entities.TryGetValue(typeName, out kept) ? new System.Collections.Generic.List<CMSListContent>(kept) : new System.Collections.Generic.List<CMSListContent>();
			}
		}
}
}
