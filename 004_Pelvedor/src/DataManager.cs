/*
 * Static helpers around CMS list definitions: a type repository built once when the type
 * initializes, relation resolution for field paths, filter setup and list saving. Saving locks on
 * the list, and when no debugger is attached, errors are collected instead of thrown.
 * PreInitializeBaseWidget turns the first usable value-less filter in a list's comma-separated
 * Filter into a concrete filter and passes it to SetFilter, which stores it on the list or
 * resolves a relation and saves. Feeds are lists held by the global context and refilled from
 * persisted JSON when they are empty.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Pelvedor.Services;
using Foundation;
using Pelvedor.DataModel;
using System.Xml.Serialization;

namespace Pelvedor
{
	static partial class DataManager
	{

		internal static TypeRepository TypeFactory
		{
			get;
			private set;
		}

		/// <summary>
		/// Property names kept in a fixed list for exclusion, matched by exact string.
		/// </summary>
		static readonly string[] ApplyTextTemplateCustomPropertiesExclusionList = new string[]
		{ 
			"superMarkerAppendix",
			"infoitemfilter",
			"Position",
			"HasContent",
			"YoutubeIdentifier",
			"YoutubeWidth",
			"YoutubeHeight",
			"YoutubePlaylist",
			"YoutubeFullscreen",
			"YoutubeAutoplay",
			"YoutubePlayerAppId",
			"ParentIdentifier",
			"ParentType",
			"IsParentRoot",
			"ElementId",
			"_itemIndex",
			"_impressionManager",
			"_profileset",
			"_profile",
		};

		static TypeRepository typerepository;
		static readonly ICMSDataService cmsDataService;

		/// <summary>
		/// Runs once, before first use of any static member; cmsDataService is captured here, so
		/// SaveCmsList keeps using the service that existed at that moment, while the relation
		/// methods read ApplicationContext.CMSDataService on each call.
		/// </summary>
		static DataManager()
		{
			TypeFactory = new TypeRepository(Assembly.GetCallingAssembly());

			typerepository = TypeFactory;
			cmsDataService = ApplicationContext.CMSDataService;
		}

		/// <summary>
		/// Empty, but calling it makes the runtime run the static constructor, so the type
		/// repository and data service are set up at a chosen time.
		/// </summary>
		internal static void Initialize()
		{
		}

		/// <summary>
		/// FlattenHierarchy with Static also picks up public and protected static members declared
		/// on base types.
		/// </summary>
		internal static readonly BindingFlags ClassMethods = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy | BindingFlags.Static;
		internal static readonly BindingFlags InstanceMethods = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy| BindingFlags.Instance;
		internal static readonly BindingFlags AllFields = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
		#region Mapping

		public static void ResolveRelationsWithExclamentationMark(CMSList listDefinition, string fieldPath, 
			out List<AMForeignKey> relations, out string endField, out List<IAMFilter> filters)
		{
			InternalResolveRelations(listDefinition, fieldPath, out relations, out endField, out filters);
		}

		/// <summary>
		/// Splits fieldPath into start and end fields for the list's content type, then resolves
		/// the relations from the start field; filters is always returned as a new empty list.
		/// </summary>
		public static void InternalResolveRelations(CMSList listDefinition, string fieldPath,
			out List<AMForeignKey> relations, out string endField, out List<IAMFilter> filters)
		{
			string startField;
			ResolveRelations(listDefinition.ListContentTypeName, ApplicationContext.CMSDataService, fieldPath, out startField, out endField);
			
			filters = new List<IAMFilter>();
			InternalResolveRelations(listDefinition, startField, ApplicationContext.CMSDataService, out relations);
		}

		internal static void SaveCmsList(Guid id)
		{
			SaveCmsList(cmsDataService.GetInstance<CMSList>(id));
		}

		/// <summary>
		/// Locking on the list lets only one save of the same list instance run at a time; saves of
		/// different lists do not block each other.
		/// </summary>
		internal static void SaveCmsList(CMSList list)
		{
			lock (list)
			{
				// With a debugger attached, exceptions from the save propagate so they stop in the
				// debugger; otherwise they are added to the collected errors and the caller
				// continues.
				if (System.Diagnostics.Debugger.IsAttached)
				{
					cmsDataService.SaveCMSList(list);
				}
				else
				{
					try
					{
						cmsDataService.SaveCMSList(list);
					}
					catch (Exception ex)
					{
						ex.AddToCollectedErrors();
					}
				}
			}
		}
		#endregion

		#region Filtering

		/// <summary>
		/// SLItemsList stores the serialized filter and returns without saving, and lists targeting
		/// Items return with no change. Otherwise a relation is resolved for the lower-cased
		/// content type and the list is saved.
		/// </summary>
		internal static void SetFilter(this ApplicationItem appItem, string name, CMSList list, IAMFilter filter)
		{
			if (list is SLItemsList)
			{
				(list as SLItemsList).Filter = filter.SerializeToCMS();
				return;
			}

			if (list.ListTarget == ListTargets.Items().TargetId)
			{
				return;
			}

			var listTypeName = list.ListContentTypeName;
			if (listTypeName != null) {
				// Lower-cased so the type comparisons below match regardless of case, for example
				// "DWAlbum" and "dwalbum".
				listTypeName = listTypeName.ToLowerInvariant ();
			}
			
			// Track lists of album or track content resolve no relation but are still saved below.
			if (list is DWTrackList && (listTypeName == "dwalbum" || listTypeName == "dwtrack")) {
				
			} else if (list is DWAlbumList && listTypeName == "dwalbum") {
				// Album lists of album content resolve their relation against "dwartist" instead
				// of their own type name.
				get_relation (appItem, name, list, filter, NSIndexingBinder.AccessedIndex, "dwartist");
			} else {
				get_relation (appItem, name, list, filter, NSIndexingBinder.AccessedIndex, listTypeName);
			}

			SaveCmsList(list);
		}

		#endregion Filtering

		#region required by TypeRepository | methods will be called at runtime

		/// <summary>
		/// Configures the filter.
		/// </summary>
		/// <param name="instance">The instance of the class which holds the definition</param>
		internal static void PreInitializeBaseWidget(ApplicationItem instance)
		{
			// Walks the comma-separated filter pieces in order and applies the first one that
			// parses, has no value of its own and rebases to a non-null filter; later pieces are
			// ignored.
			var list = DataManager.Instance.GetCMSList(instance);

			var parts = list.Filter.Split(',');
			foreach (var piece in parts)
			{
				var filter = AMForeignKeyHelper.GetFilterFromString(piece);

				if (null == filter)
				{
					continue;
				}
				if (!(filter is IAMFilterWithoutValue))
				{
					continue;
				}

				var dfilter = (IAMFilterWithoutValue)filter;

				// The value comes from the list parameters first, then from the translated
				// property of the nearest ApplicationItem ancestor of the instance; it may still
				// be null when passed to RebaseToPropertyValue.
				var val = list.Parameters.GetValueAsString(dfilter.PropertyName);

				if (val == null)
				{
					var iitem = ApplicationContext.Current.SearchParentForItemTypeAssignableTo<ApplicationItem>(instance.Parent);
					if (iitem != null)
					{
						val = ApplicationItem.Localizer.TranslatePropertyValue(iitem, dfilter.PropertyName);
					}
				}

				filter = dfilter.RebaseToPropertyValue(dfilter.PropertyName, val);

				if (null == filter)
				{
					continue;
				}

				instance.SetFilter(dfilter.PropertyName, list, filter);
				// The loop stops after the first filter is applied, so for "a,b,c", where a does
				// not parse and b succeeds, c is never looked at.
				break;
			}
		}
		#endregion
	
		/// <summary>
		/// The feed of the name (e.g. ShoppingCart) that the app keeps while it runs; when empty,
		/// filled from the rows kept under "CMSListContent:" and its name.
		/// </summary>
		internal static List<CMSListContent> GetFeed(string name)
		{
			// Returns the context's own list instance, so callers share and can change it; it is
			// loaded only while empty, so an empty store is read again on each call.
			var feed = ContextProvider.Instance("global").GetFeed(name);
			if (feed.Count == 0)
				LoadFeed(name, feed);
			return feed;
		}

		internal static void LoadFeed(string name, List<CMSListContent> feed)
		{
			// Clears the list before refilling it, so the list keeps its identity but loses its
			// old rows.
			var json = PersistentStore.GetValue("CMSListContent:" + name);
			feed.Clear();
			// SortedDictionary orders rows by integer key, so keys 2, 0, 1 in the JSON are added
			// as 0, 1, 2; a missing or empty value leaves the list empty.
			if (!string.IsNullOrEmpty(json))
				foreach (var row in Newtonsoft.Json.JsonConvert.DeserializeObject<SortedDictionary<int, Dictionary<string, string>>>(json).Values)
					feed.Add(new CMSListContent(row));
		}
}
}
