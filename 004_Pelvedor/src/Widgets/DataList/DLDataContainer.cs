using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.DataModel;
using System.Collections.ObjectModel;

namespace Pelvedor.Widgets.DataList
{
	[Foundation.Preserve(AllMembers = true)]
	partial class DLDataContainer : IDataSource, ISupportsApplicationItem
	{
		private readonly object syncRoot = new object();

		protected dynamic dataObject;
		CMSList cmsList;
		string[] sortFields;
		internal const string DisableRelationalFilterArgument = "DisableRelationalFilters";

		IAMFilter favoriteFilter;
		Collection<SortExpression<CMSListContent>> sortExpressions;
		/// <summary>
		/// Filtered results are cached per filter combination; every setter that changes the result
		/// set clears this cache so stale lists are never returned.
		/// </summary>
		Dictionary<DLFilterCacheKey, IEnumerable<CMSListContent>> cachedFilters;
		KeyValuePair<string, IEnumerable<CMSListContent>>? lastSearchResult;
		ApplicationItem applicationItem;

		#region IDataSource implementation

		public virtual bool CanRefresh
		{
			get
			{
				// A list id of 0 marks static data, which cannot be reloaded from the server.
				if (cmsList == null || CMSList.Count == 0)
					// static data
					return false;

				return true;
			}
		}

		public virtual object DataObject
		{
			get { return dataObject; }
			set
			{
				dataObject = value;
				cmsList = value as CMSList;
				
				cachedFilters = null; // clear cached filters
			}
		}

		/// <summary>
		/// Has the list read again (forced: its cache is dropped first).
		/// </summary>
		internal void LoadContent(bool force)
		{
			if (force)
				ClearCache();
		}

		internal CMSList CMSList
		{
			get
			{
				return cmsList;
			}
		}

		AMSearchFilter searchFilter;
		internal AMSearchFilter SearchFilter
		{
			set
			{
				// Setting the same filter again leaves the cache intact; only a changed value
				// clears it.
				if (ReferenceEquals(searchFilter, value))
					return;

				searchFilter = value;

				cachedFilters = null; // clear cached filters
			}
		}

		Func<CMSListContent, bool> filterExpression;
		internal Func<CMSListContent, bool> AdditionalFilter
		{
			get { return filterExpression; }
			set
			{
				if (filterExpression == value)
					return;

				filterExpression = value;

				cachedFilters = null; // clear cached filters
			}
		}

		Func<CMSListContent, string> groupByExpression;
		internal Func<CMSListContent, string> GroupByExpression
		{
			set
			{
				if (groupByExpression == value)
					return;

				groupByExpression = value;

				cachedFilters = null; // clear cached filters
			}
		}

		Func<IGrouping<string, CMSListContent>, object> sortGroupsExpression;
		internal Func<IGrouping<string, CMSListContent>, object> SortGroupsExpression
		{
			set
			{
				if (sortGroupsExpression == value)
					return;

				sortGroupsExpression = value;

				cachedFilters = null; // clear cached filters
			}
		}

		bool showOnlyFavorites;
		internal bool ShowOnlyFavorites 
		{
			set
			{
				// Favorites are not part of the cache key, so switching this flag clears
				// the cached filters.
				if (showOnlyFavorites == value)
					return;

				showOnlyFavorites = value;

				cachedFilters = null; // clear cached filters
			}
		}

		internal Collection<SortExpression<CMSListContent>> SortExpressions
		{
			get
			{
				return sortExpressions;
			}
		}

		internal DLDataContainer()
		{
		}


		public virtual event DataSourceUpdateCompletedEventHandler UpdateCompleted;
		public virtual event DataSourceUpdateFailedEventHandler UpdateFailed;
		public virtual event Action DidStartParsing;
		public virtual event Action DidStartUpdating;

		/// <summary>
		/// A group of entries that keeps its key, so grouped results can be handed on as an
		/// IGrouping.
		/// </summary>
		internal class DLGrouping : List<CMSListContent>, IGrouping<string, CMSListContent>
		{
			public DLGrouping(IEnumerable<CMSListContent> items) : base(items)
			{
			}
			public string Key { get; set; }
		}

		internal virtual IList<CMSListContent> UnGroupedResult { get; private set; }

		string distinctField;
		internal string DistinctField
		{
			set
			{
				if (distinctField == value)
					return;

				distinctField = value;

				cachedFilters = null; // clear cached filters
			}
		}
			
		public virtual void SetSortFields(string[] fields)
		{
			sortFields = fields;
			SetupSortExpression();
		}

		protected void SetupSortExpression()
		{
		}

		public virtual void Update(bool forceRefresh = false)
		{
			// A forced refresh, or no data yet, loads again; otherwise the existing list is
			// reported as already complete.
			if (forceRefresh || cmsList == null)
			{
				OnUpdate(forceRefresh); // forcefully update (make async to be able to submit results with DidStartUpdating, DidStartParsing etc.)
				return;
			}

			var handler = UpdateCompleted;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		#endregion

		#region ISupportsApplicationItem 

		public ApplicationItem ApplicationItem
		{
			set
			{
				applicationItem = value;
			}
		}

		#endregion

		internal void ClearCache()
		{
		}

		/// <summary>
		/// Key for the filter cache, built from the active filters and their combined hash.
		/// </summary>
		[System.Diagnostics.DebuggerDisplayAttribute("Has: {hashCode}")]
		internal class DLFilterCacheKey
		{
			public DLFilterCacheKey()
			{
			}

			public DLFilterCacheKey(DLFilterCacheKey other)
			{
			}

			readonly object syncRoot = new object();
			List<IAMFilter> filters;
			int hashCode;

			void CalculateHash()
			{
			}
		}

		AMWebservice webService;

		internal DLDataContainer(AMWebservice webService, ApplicationItem applicationItem)
		{
			this.webService = webService;
			this.applicationItem = applicationItem;
		}

		bool isUpdating;

		public object Result
		{
			get { return UnGroupedResult; }
		}

		public bool IsUpdateRequired
		{
			get { return UnGroupedResult == null; }
		}

		public bool IsSwitchingDataSource
		{
			get { return isUpdating; }
		}

		public void BindValues()
		{
		}

		public void MapValues()
		{
		}

		/// <summary>
		/// Loads the rows again: from the web service when there is one, else from the CMS list when
		/// one is set, else from the application item's lists and children.
		/// </summary>
		void OnUpdate(bool forceRefresh = false)
		{
			isUpdating = true;
			try
			{
				DidStartUpdating?.Invoke();
				IList<CMSListContent> rows;
				if (webService != null)
				{
					// The web service's answer (its kept copy unless forced); a failed call keeps the
					// rows shown and reports the failure.
					var data = Pelvedor.IoC.ServiceLocator.Get<Pelvedor.Services.IExternalCMSDataService>().Execute(webService, forceRefresh);
					if (data == null)
						throw new System.Net.WebException("The web service " + webService.Name + " gave no data.");
					DataObject = data.TableDeserialize<CMSList>() ?? new CMSList();
				}
				rows = cmsList != null
					? cmsList.ToList()
					: (applicationItem != null ? DLSettings.LoadData(applicationItem) : new List<CMSListContent>());
				DidStartParsing?.Invoke();
				UnGroupedResult = ApplyOrdering(rows.Where(r => filterExpression == null || filterExpression(r))).ToList();
				cachedFilters = null;
			}
			catch (Exception ex)
			{
				isUpdating = false;
				UpdateFailed?.Invoke(this, new UnhandledExceptionEventArgs(ex, false));
				return;
			}
			isUpdating = false;
			UpdateCompleted?.Invoke(this, EventArgs.Empty);
		}

		Func<CMSListContent, object> orderBy;
		bool orderDescending;

		IEnumerable<CMSListContent> ApplyOrdering(IEnumerable<CMSListContent> rows)
		{
			if (orderBy == null)
				return rows;
			return orderDescending ? rows.OrderByDescending(orderBy) : rows.OrderBy(orderBy);
		}

		internal void OrderBy(Func<CMSListContent, object> keySelector, bool descending)
		{
			orderBy = keySelector;
			orderDescending = descending;
			cachedFilters = null;
		}

		internal void GroupBy<TKey>(Func<CMSListContent, bool> filter, Func<CMSListContent, TKey> keySelector)
		{
			AdditionalFilter = filter;
			GroupByExpression = item => Convert.ToString(keySelector(item));
		}

		internal void ResetSortOptions()
		{
			orderBy = null;
			orderDescending = false;
			sortFields = null;
			cachedFilters = null;
		}

		internal void ResetIndexOptions()
		{
			groupByExpression = null;
			distinctField = null;
			cachedFilters = null;
		}

		internal IList<CMSListContent> ObjectList
		{
			get { return UnGroupedResult; }
		}

		internal int Count
		{
			get { return UnGroupedResult == null ? 0 : UnGroupedResult.Count; }
		}

		internal IEnumerable<object> DataForColumn(string column)
		{
			if (UnGroupedResult == null)
				return Enumerable.Empty<object>();
			return UnGroupedResult.Select(r => r[column]);
		}

		internal void HandleViewDidStart()
		{
			if (IsUpdateRequired)
				Update();
		}

		/// <summary>
		/// Drops the listeners of the update events; the rows are kept.
		/// </summary>
		internal void CloseStreams()
		{
			UpdateCompleted = null;
			UpdateFailed = null;
			DidStartParsing = null;
			DidStartUpdating = null;
		}

		internal void Dispose()
		{
			CloseStreams();
			UnGroupedResult = null;
			cachedFilters = null;
		}

		/// <summary>
		/// True while a search has results; SearchItems holds them.
		/// </summary>
		internal bool IsSearching
		{
			get { return lastSearchResult.HasValue; }
		}

		internal List<CMSListContent> SearchItems
		{
			get { return lastSearchResult.HasValue ? lastSearchResult.Value.Value.ToList() : new List<CMSListContent>(); }
		}

		/// <summary>
		/// The rows of the last update.
		/// </summary>
		internal List<CMSListContent> CmsListContent
		{
			get { return UnGroupedResult == null ? new List<CMSListContent>() : UnGroupedResult.ToList(); }
		}

		/// <summary>
		/// The rows built from content templates: per row its columns, per column its cells.
		/// </summary>
		internal List<List<List<DLContent>>> Content { get; } = new List<List<List<DLContent>>>();

		/// <summary>
		/// The value of the property (a column of the row) of the first row of the data; null when
		/// there is none.
		/// </summary>
		internal object GetPropertyValue(string name)
		{
			var row = CMSList != null ? CMSList.FirstOrDefault() : dataObject as CMSListContent;
			return row != null ? row[name] : null;
		}

		readonly List<AMDataSet> dataSets = new List<AMDataSet>();

		/// <summary>
		/// The data's named data sets.
		/// </summary>
		internal List<AMDataSet> DataSets
		{
			get { return dataSets; }
		}

		/// <summary>
		/// Where the data keeps its data sets: the data itself.
		/// </summary>
		internal DLDataContainer DataStorage
		{
			get { return this; }
		}

		/// <summary>
		/// The row chosen last in the list that shows the data; null when none is.
		/// </summary>
		internal CMSListContent Current { get; set; }

		/// <summary>
		/// The rows are those of the list from now on (none given: null).
		/// </summary>
		internal void SetDataSource(CMSList list)
		{
			DataObject = list;
			HasRowsGiven = list != null;
		}

		/// <summary>
		/// Whether the rows were given (SetDataSource), so a list shows them rather than reading its own.
		/// </summary>
		internal bool HasRowsGiven { get; private set; }

		/// <summary>
		/// The address of the web service the rows come from: the data's own, else the portal's.
		/// </summary>
		internal string ContentWebserviceServerUrl
		{
			get { return webService != null && !string.IsNullOrEmpty(webService.ServiceUrl) ? webService.ServiceUrl : LaunchHelper.PortalUrl; }
		}

		/// <summary>
		/// The expression a row is shown by (the item's DisplayValue setting).
		/// </summary>
		internal string DataDisplayValue
		{
			get { return applicationItem == null ? null : applicationItem["DisplayValue"]; }
		}

		/// <summary>
		/// Asks the screen of the data's item to read its rows again; null when no screen asks.
		/// </summary>
		internal Action AskForApplicationItemControllerRequery { get; set; }
	}
}
