using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvedor
{
	/// <summary>
	/// Reads the values a display expression names: "Now = Date" is the time now; another
	/// expression is one or more field names (separated by ';' or ',') read from the list's first row.
	/// </summary>
	internal static class CMSClientHelper
	{
		internal static List<object> ParseDisplayValue(string expression, CMSList list = null)
		{
			var values = new List<object>();
			if (string.IsNullOrWhiteSpace(expression))
				return values;
			foreach (var part in expression.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim()))
			{
				if (part.Replace(" ", "").Equals("Now=Date", StringComparison.OrdinalIgnoreCase))
					values.Add(DateTime.Now);
				else if (list != null && list.Count > 0)
					values.Add(list[0][part]);
			}
			return values;
		}
	}
}
