using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Pelvedor.Widgets.DataList
{
	/// <summary>
	/// The values of a detail page's row by name; a value that changes is handed on.
	/// </summary>
	internal class VariableStore
	{
		readonly Dictionary<string, string> values = new Dictionary<string, string>();

		/// <summary>
		/// Takes the values of the row's JSON (nothing for none); each one new or changed goes to
		/// updateValue.
		/// </summary>
		internal void UpdateStore(string json, Action<string, object> updateValue)
		{
			if (String.IsNullOrEmpty(json))
				return;
			var row = JObject.Parse(json);
			foreach (var property in row.Properties())
			{
				var value = property.Value.ToString();
				string old;
				if (values.TryGetValue(property.Name, out old) && old == value)
					continue;
				values[property.Name] = value;
				if (updateValue != null)
					updateValue(property.Name, value);
			}
		}
	}
}
