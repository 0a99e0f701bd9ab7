using System.Collections.Generic;

namespace System
{
	internal static class DictionaryExtensions
	{
		/// <summary>
		/// The value under key, or the type's default when the key is missing.
		/// </summary>
		internal static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
		{
			TValue value;
			return dictionary.TryGetValue(key, out value) ? value : default(TValue);
		}

		/// <summary>
		/// The value under key; when there is none, the given value is stored and returned.
		/// </summary>
		internal static TValue Get<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
		{
			TValue stored;
			if (dictionary.TryGetValue(key, out stored))
				return stored;
			dictionary[key] = value;
			return value;
		}

		/// <summary>
		/// Copies every entry of source into dest; source wins where both have a key.
		/// </summary>
		internal static void Merge<TKey, TValue>(this IDictionary<TKey, TValue> dest, IEnumerable<KeyValuePair<TKey, TValue>> source)
		{
			foreach (var pair in source)
				dest[pair.Key] = pair.Value;
		}
	}
}
