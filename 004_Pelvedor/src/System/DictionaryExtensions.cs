using System.Collections.Generic;

namespace System
{
	internal static class DictionaryExtensions
	{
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
