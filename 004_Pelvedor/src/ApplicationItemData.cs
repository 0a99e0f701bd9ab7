using System;
using System.Collections.Generic;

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
	}
}
