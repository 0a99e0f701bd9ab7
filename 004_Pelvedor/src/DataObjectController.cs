using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// The data objects the app keeps by identifier, each with the address it came from.
	/// </summary>
	internal class DataObjectController
	{
		internal static DataObjectController SharedController { get; } = new DataObjectController ();

		readonly Dictionary<string, KeyValuePair<string, object>> objects = new Dictionary<string, KeyValuePair<string, object>> ();

		internal void AddDataFromSourceWithPath (object data, string path, string identifier, DataType type)
		{
			objects [identifier + "/" + type] = new KeyValuePair<string, object> (path, data);
		}
	}
}
