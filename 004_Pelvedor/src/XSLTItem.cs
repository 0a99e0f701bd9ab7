using System;
using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// A transformation the backend applies to a form's submit, with its fields by name (its
	/// "id" among them).
	/// </summary>
	internal class XSLTItem
	{
		readonly Dictionary<string, object> values;

		public XSLTItem(Dictionary<string, object> values)
		{
			this.values = values;
		}

		/// <summary>
		/// The field of the name as T; T's default when the item has no such field.
		/// </summary>
		internal T getValue<T>(string name)
		{
			object value;
			if (!values.TryGetValue(name, out value) || value == null || value is DBNull)
				return default(T);
			return (T)Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
