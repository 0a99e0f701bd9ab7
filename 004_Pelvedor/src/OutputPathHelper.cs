using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvedor
{
	/// <summary>
	/// Values added to a cache file name, written as "?key=value&amp;key=value" with the values
	/// escaped.
	/// </summary>
	internal class OutputPathHelper
	{
		readonly KeyValuePair<string, object>[] values;

		internal OutputPathHelper(params KeyValuePair<string, object>[] values)
		{
			this.values = values ?? new KeyValuePair<string, object>[0];
		}

		internal string Serialized
		{
			get
			{
				if (values.Length == 0)
					return string.Empty;
				return "?" + string.Join("&", values.Select(v => Uri.EscapeDataString(v.Key) + "=" + Uri.EscapeDataString(Convert.ToString(v.Value) ?? string.Empty)));
			}
		}
	}
}
