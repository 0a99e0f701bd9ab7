using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvedor
{
	/// <summary>
	/// The items attached to an application item, each holding a data source of it.
	/// </summary>
	internal class ApplicationItemData
	{
		internal readonly List<ApplicationItem> collection = new List<ApplicationItem>();

		/// <summary>
		/// Detaches the items that match.
		/// </summary>
		internal void RemoveAppItems(Predicate<ApplicationItem> match)
		{
			collection.RemoveAll(match);
		}

		/// <summary>
		/// The data of an item given an object to hold (a survey, a row): one attached item holding it.
		/// </summary>
		public static implicit operator ApplicationItemData(DataModel.AMObject content)
		{
			var holder = new ApplicationItem();
			if (content != null)
				holder.Add(content);
			return holder.Data;
		}

		/// <summary>
		/// The data source last attached; null when none is.
		/// </summary>
		internal object DataSource
		{
			get { return collection.Select(a => a.datasource).LastOrDefault(d => d != null); }
		}

		/// <summary>
		/// Attaches an item holding the data source; a null source is passed over.
		/// </summary>
		internal void AddDataSource(object dataSource, ClaimType claim = ClaimType.DataSource)
		{
			if (dataSource != null)
				collection.Add(new ApplicationItem { datasource = dataSource, Claim = claim });
		}

		internal void AddAppItem(ApplicationItem item)
		{
			if (item != null)
				collection.Add(item);
		}

		internal void AddAppItems(List<ApplicationItem> items)
		{
			items.ForEach(AddAppItem);
		}
	}
}
