using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// Hands out the shared data sources by name and application: the same name and application
	/// give the same data source.
	/// </summary>
	internal class DataSourceLocator
	{
		internal static readonly DataSourceLocator Instance = new DataSourceLocator();

		readonly Dictionary<string, object> sources = new Dictionary<string, object>();

		/// <summary>
		/// The read-only data source of the name for the application, whose parse handler may
		/// give any object.
		/// </summary>
		internal ReadOnlyDataSource<object, TKey, TData> GetReadOnlyDataSource<TKey, TData>(string name, string applicationId)
		{
			return GetReadOnlyDataSource<object, TKey, TData>(name, applicationId);
		}

		internal ReadOnlyDataSource<TObject, TKey, TData> GetReadOnlyDataSource<TObject, TKey, TData>(string name, string applicationId)
		{
			var key = name + "|" + applicationId + "|" + typeof(TObject).FullName;
			lock (sources)
			{
				object source;
				if (!sources.TryGetValue(key, out source))
					sources[key] = source = new ReadOnlyDataSource<TObject, TKey, TData>(name, applicationId);
				return (ReadOnlyDataSource<TObject, TKey, TData>)source;
			}
		}
	}
}
