using System.Collections.Generic;

namespace Pelvedor.Widgets.ListPage
{
	/// <summary>
	/// Rows of a list together with the filter they are shown under.
	/// </summary>
	internal class FilteredListContent<T> : List<T>
	{
		/// <summary>
		/// The filter the rows are shown under; null shows them all.
		/// </summary>
		internal string CurrentFilter { get; set; }
	}
}
