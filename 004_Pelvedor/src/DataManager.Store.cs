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
		static readonly DataManagerInstance instance = new DataManagerInstance();

		/// <summary>
		/// The content the screens show (the CMS lists of items).
		/// </summary>
		internal static DataManagerInstance Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// How the content read is kept on the device.
		/// </summary>
		internal static PersistentCachingStrategy CachingStrategy { get; set; }

		/// <summary>
		/// A field path ("relation.field", or "relation!field") splits into the field it starts at
		/// (before the last separator; none for a plain field) and the field it ends at.
		/// </summary>
		internal static void ResolveRelations(string contentTypeName, Pelvedor.Services.ICMSDataService service, string fieldPath, out string startField, out string endField)
		{
			var at = (fieldPath ?? string.Empty).LastIndexOfAny(new[] { '.', '!' });
			startField = at < 0 ? null : fieldPath.Substring(0, at);
			endField = at < 0 ? fieldPath : fieldPath.Substring(at + 1);
		}

		/// <summary>
		/// The relations of the list (its foreign keys keep no columns, so none is left out for the
		/// field it starts at).
		/// </summary>
		internal static void InternalResolveRelations(CMSList listDefinition, string startField, Pelvedor.Services.ICMSDataService service, out System.Collections.Generic.List<AMForeignKey> relations)
		{
			relations = service.ResolveRelatedCmsLists(listDefinition).ToList();
		}

		/// <summary>
		/// The list relates to the item through the content type: the filter is kept as the item's
		/// filter of the name (for the row at the index) and as the list's filter.
		/// </summary>
		static void get_relation(ApplicationItem appItem, string name, CMSList list, IAMFilter filter, int index, string contentTypeName)
		{
			appItem.Properties["Filter:" + name] = filter;
			appItem.Properties["FilterIndex:" + name] = index;
			list.ListContentTypeName = list.ListContentTypeName ?? contentTypeName;
			list.Filter = filter.SerializeToCMS();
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
