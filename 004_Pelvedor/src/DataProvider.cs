using System;
using System.Globalization;

namespace Pelvedor
{
	/// <summary>
	/// Helpers for the data providers (web services) of an app: the well known names of the paging
	/// values of an OData result and the paths of result fields.
	/// </summary>
	internal static class DataProvider
	{
		/// <summary>
		/// Names in a result path or parameter value that carry the paging state of an OData query.
		/// </summary>
		internal static class WELL_KNOWN_VALUES
		{
			/// <summary>
			/// The token of the next page, passed back as a query parameter.
			/// </summary>
			internal const string OData_NEXTPAGE_TOKEN = "$skiptoken";

			/// <summary>
			/// The full url of the next page (@odata.nextLink, odata.nextLink in older versions).
			/// </summary>
			internal const string OData_NEXTPAGE_URL = "odata.nextLink";

			internal static bool IsNextPagingParameter(object value)
			{
				return Contains(value, OData_NEXTPAGE_TOKEN);
			}

			internal static bool IsNextPagingUrlParameter(object value)
			{
				return Contains(value, OData_NEXTPAGE_URL);
			}

			static bool Contains(object value, string name)
			{
				var text = Convert.ToString(value, CultureInfo.InvariantCulture);
				return !string.IsNullOrEmpty(text) && text.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0;
			}
		}

		/// <summary>
		/// The path of a field relative to the path of its table's rows: "/d/results" and
		/// "/d/results/Name" give "/Name". A field path outside the table path is returned as it is.
		/// </summary>
		internal static string BuildPathFragmentFromPath(string tablePath, string fieldPath)
		{
			if (string.IsNullOrEmpty(tablePath) || fieldPath == null)
				return fieldPath;
			var prefix = tablePath.TrimEnd('/');
			if (fieldPath.StartsWith(prefix + "/", StringComparison.Ordinal))
				return fieldPath.Substring(prefix.Length);
			return fieldPath;
		}

		/// <summary>
		/// Called by AppData.ClearInstance with the other globals; DataProvider keeps no state
		/// between runs, so there is nothing to drop.
		/// </summary>
		internal static void ResetSingleton()
		{
		}
	}
}
