using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// The values of an item's configuration by name.
	/// </summary>
	internal class ApplicationItemConfiguration
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		/// <summary>
		/// Reads the values from the configuration's JSON object.
		/// </summary>
		internal ApplicationItemConfiguration(string json)
		{
			if (!string.IsNullOrEmpty(json))
				values.FromJson(json);
		}

		internal PropertyValue this[string key]
		{
			get
			{
				object value;
				return new PropertyValue(values.TryGetValue(key, out value) ? value : null);
			}
		}

		internal bool ContainsKey(string key)
		{
			return values.ContainsKey(key);
		}

		/// <summary>
		/// The value under the key as a T; the default when there is none.
		/// </summary>
		internal T GetDefault<T>(string key, T defaultValue)
		{
			object value;
			return values.TryGetValue(key, out value) && value != null ? new PropertyValue(value).Cast<T>() : defaultValue;
		}
	
		/// <summary>
		/// The value of the setting as text; null when it is not set.
		/// </summary>
		internal string GetSetting(string key)
		{
			return ContainsKey(key) ? this[key].Cast<string>() : null;
		}
}
}
