using System;
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace Pelvedor
{
	/// <summary>
	/// A kept value (a content's field, an item's configuration value), read as the type the caller
	/// needs.
	/// </summary>
	internal class PropertyValue
	{
		readonly object value;

		internal PropertyValue(object value)
		{
			this.value = value;
		}

		/// <summary>
		/// The value as a T: itself when it is one, else converted (JSON values and text included);
		/// no value gives the default.
		/// </summary>
		internal T Cast<T>()
		{
			if (value == null || value is DBNull)
				return default(T);
			if (value is T)
				return (T)value;
			var token = value as JToken;
			if (token != null)
				return token.ToObject<T>();
			var text = Convert.ToString(value, CultureInfo.InvariantCulture);
			if (typeof(T) == typeof(DateTime))
				return (T)(object)DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
			if (typeof(T) == typeof(Guid))
				return (T)(object)Guid.Parse(text);
			if (typeof(T) == typeof(string))
				return (T)(object)text;
			return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The value as text; empty when there is none.
		/// </summary>
		public override string ToString()
		{
			return Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
		}

		public static explicit operator int(PropertyValue property)
		{
			return property.Cast<int>();
		}

		public static explicit operator long(PropertyValue property)
		{
			return property.Cast<long>();
		}
	}
}
