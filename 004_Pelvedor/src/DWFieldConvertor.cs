using System.Collections.Generic;
using System.Linq;

namespace Pelvedor
{
	/// <summary>
	/// Column names under which data sources deliver a field that the app reads under another name;
	/// when data is synchronised each alias column is copied into the column it maps to.
	/// </summary>
	internal static class DWFieldConvertor
	{
		internal static readonly Dictionary<string, string> COLUMN_MAP = new Dictionary<string, string>
		{
			{ "first_name", "name_first" },
			{ "firstname", "name_first" },
			{ "last_name", "name_last" },
			{ "lastname", "name_last" }
		};

		internal static readonly string[] ALIAS_COLUMNS = COLUMN_MAP.Keys.ToArray();
	}
}
