using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pelvedor
{
	/// <summary>
	/// Reads a JSON object into a dictionary of its values by name, and a value back as a typed
	/// object.
	/// </summary>
	internal static class JsonDictionaryExtensions
	{
		/// <summary>
		/// How JSON objects read as types that JSON alone cannot make (e.g. interfaces); added by
		/// the code that knows them.
		/// </summary>
		internal static readonly List<JsonConverter> Converters = new List<JsonConverter> ();

		/// <summary>
		/// Adds the values of the JSON object by name; text that is not a JSON object adds nothing.
		/// </summary>
		internal static void FromJson (this Dictionary<string, object> dictionary, string json)
		{
			JObject root;
			try {
				root = JObject.Parse (json);
			} catch (JsonException) {
				return;
			}
			foreach (var property in root.Properties ())
				dictionary [property.Name] = property.Value;
		}

		/// <summary>
		/// The value under the key as a T; default when there is none or it does not read as a T.
		/// </summary>
		internal static T GetObject<T> (this Dictionary<string, object> dictionary, string key)
		{
			object value;
			if (!dictionary.TryGetValue (key, out value) || value == null)
				return default (T);
			if (value is T)
				return (T)value;
			var token = value as JToken ?? JToken.FromObject (value);
			try {
				return token.ToObject<T> (JsonSerializer.Create (new JsonSerializerSettings {
					Converters = Converters,
					NullValueHandling = NullValueHandling.Ignore
				}));
			} catch (JsonException) {
				return default (T);
			} catch (ArgumentException) {
				return default (T);
			}
		}
	}
}
