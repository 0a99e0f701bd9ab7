using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// A list widget's items as its DataSource holds them.
	/// </summary>
	static class ListDataSourceExtensions
	{
		/// <summary>
		/// Fetches the items of a ListDataSource again; other lists are left as they are.
		/// </summary>
		internal static void UpdateData<T>(this IList<T> source, bool reset)
		{
			var list = source as ListDataSource<T>;
			if (list != null)
				list.UpdateData(reset);
		}
	}
}
