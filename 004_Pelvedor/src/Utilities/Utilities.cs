using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvedor.Utilities
{
	internal class Utilities
	{
		/// <summary>
		/// The first item, the items' children included, whose key is the one sought; else the
		/// fallback.
		/// </summary>
		internal ApplicationItem FindController (string key, Func<IEnumerable<ApplicationItem>> items, Func<ApplicationItem, string> keyOf, ApplicationItem fallback)
		{
			var found = Flatten (items ()).FirstOrDefault (item => keyOf (item) == key);
			return found ?? fallback;
		}

		static IEnumerable<ApplicationItem> Flatten (IEnumerable<ApplicationItem> items)
		{
			foreach (var item in items ?? Enumerable.Empty<ApplicationItem> ()) {
				yield return item;
				if (item.Children != null)
					foreach (var child in Flatten (item.Children))
						yield return child;
			}
		}
	}
}
