using System.Collections.Generic;
using System.Linq;

namespace Pelvedor
{
	/// <summary>
	/// A number of app items.
	/// </summary>
	internal class ApplicationItemCollection : List<ApplicationItem>
	{
		internal ApplicationItemCollection(IEnumerable<ApplicationItem> items) : base(items ?? Enumerable.Empty<ApplicationItem>())
		{
		}

		/// <summary>
		/// The items and all the items they hold, depth first.
		/// </summary>
		internal IEnumerable<ApplicationItem> Children
		{
			get
			{
				foreach (var item in this)
				{
					yield return item;
					foreach (var child in new ApplicationItemCollection(item.Children).Children)
						yield return child;
				}
			}
		}
	}
}
