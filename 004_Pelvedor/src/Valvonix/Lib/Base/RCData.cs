// Stand-in of the Valvonix library's data object: values by name; a name it does not hold is read
// from the user's settings.
using System.Collections.Generic;

namespace Valvonix.Lib.Base
{
	/// <summary>
	/// Values by name.
	/// </summary>
	internal class RCData
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		/// <summary>
		/// A data object holding nothing.
		/// </summary>
		internal static RCData Empty => new RCData();

		/// <summary>
		/// A new data object holding nothing.
		/// </summary>
		internal static RCData New => new RCData();

		internal object this[string name]
		{
			get { object value; return values.TryGetValue(name, out value) ? value : null; }
			set { values[name] = value; }
		}

		/// <summary>
		/// The values as indented JSON.
		/// </summary>
		internal string Format()
		{
			return Newtonsoft.Json.JsonConvert.SerializeObject(values, Newtonsoft.Json.Formatting.Indented);
		}

		/// <summary>
		/// The value under the setting's name as text, else the user's setting.
		/// </summary>
		internal string GetString(UserSettings.Settings setting)
		{
			object value;
			if (values.TryGetValue(setting.ToString(), out value))
				return value?.ToString();
			return UserSettings.Get(setting);
		}
	}
}
