using System;

namespace Pelvedor
{
	/// <summary>
	/// Which rows of a data source a list shows (DataForApp) and how it groups them (GroupBy).
	/// </summary>
	internal class DataSourceRequest<TResult, T>
	{
		internal Func<T, bool> DataForApp { get; set; }

		internal Func<T, object> GroupBy { get; set; }
	}
}
