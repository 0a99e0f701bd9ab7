using System;
using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// The values a list is opened with, by name (in any case).
	/// </summary>
	internal class ListParameters : Dictionary<string, object>
	{
		internal ListParameters() : base(StringComparer.OrdinalIgnoreCase)
		{
		}

		/// <summary>
		/// The value of the name as text; null when there is none.
		/// </summary>
		internal string GetValueAsString(string name)
		{
			object value;
			return name != null && TryGetValue(name, out value) && value != null ? Convert.ToString(value) : null;
		}
	}
}
