using System.Collections.Generic;
using System.Linq;

namespace Pelvedor.New
{
	static class ItemGroupingExtensions
	{
		/// <summary>
		/// The items grouped into sections in their order; null stays null.
		/// </summary>
		internal static IList<IGrouping<string, T>> GroupItems<T>(this IEnumerable<T> items, ItemGroupSource source)
		{
			if (items == null)
				return null;
			return items.GroupBy(item => GroupKey(item, source)).ToList();
		}

		static string GroupKey(object item, ItemGroupSource source)
		{
			if (source == ItemGroupSource.None)
				return string.Empty;
			var applicationItem = item as ApplicationItem;
			if (applicationItem != null)
				return applicationItem["Group"] ?? string.Empty;
			var content = item as CMSListContent;
			return content != null ? content["Group"] as string ?? string.Empty : string.Empty;
		}
	}
}
