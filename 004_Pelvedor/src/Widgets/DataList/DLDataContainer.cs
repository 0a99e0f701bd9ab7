using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.DataModel;
using Pelvedor.Helpers.Uri;
using System.Collections.ObjectModel;
using Pelvedor.ActionScript;
using Pelvedor.Util;

namespace Pelvedor.Widgets.DataList
{
	[Foundation.Preserve(AllMembers = true)]
	partial class DLDataContainer : IDataSource, ISupportsApplicationItem
	{
		private readonly object syncRoot = new object();

		object dataObject;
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
				if (cmsList == null || CMSList.CmsListId == 0)
					// static data
					return false;

				return true;
			}
		}

		public virtual object DataObject
		{
			set
			{
				dataObject = value;
				cmsList = value as CMSList;
				
				cachedFilters = null; // clear cached filters
			}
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
				if (searchFilter == value)
					return;

				searchFilter = value;

				cachedFilters = null; // clear cached filters
			}
		}

		Func<CMSListContent, bool> filterExpression;
		internal Func<CMSListContent, bool> AdditionalFilter
		{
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
				// Favorites are not part of the cache key, so switching this flag does not clear
				// the cached filters.
				if (showOnlyFavorites == value)
					return;

				showOnlyFavorites = value;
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
				OnUpdate(); // forcefully update (make async to be able to submit results with DidStartUpdating, DidStartParsing etc.)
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
	}
}
