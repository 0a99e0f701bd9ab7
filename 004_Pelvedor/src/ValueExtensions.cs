using System;
using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// Writes kept values: a dictionary as JSON, a date brought up to another.
	/// </summary>
	internal static class ValueExtensions
	{
		/// <summary>
		/// The dictionary as a JSON object.
		/// </summary>
		internal static string ToJSONString<TKey, TValue>(this Dictionary<TKey, TValue> dictionary)
		{
			return Newtonsoft.Json.JsonConvert.SerializeObject(dictionary);
		}

		/// <summary>
		/// The date the value is brought up to.
		/// </summary>
		internal static DateTime UpdateTo(this DateTime value, DateTime newValue)
		{
			return newValue;
		}
	}
}
