using System;

namespace Pelvedor
{
	[Foundation.Preserve (AllMembers = true)]
	class StringLookup<T>
	{
		Func<string[], T> picker;
		readonly System.Collections.Generic.Dictionary<string, T> values = new System.Collections.Generic.Dictionary<string, T> ();

		public StringLookup (Func<string[], T> picker = null)
		{
			this.picker = picker;
		}

		/// <summary>
		/// Keys without '|', or with no picker, give default(T); a picker always receives at least
		/// two parts, e.g. "a|b" gives ["a","b"].
		/// </summary>
		/// <summary>
		/// Stores a value under the key; a stored value is found before the picker is asked.
		/// </summary>
		public void Add (string key, T value)
		{
			values [key] = value;
		}

		public void Clear ()
		{
			values.Clear ();
		}

		public bool ContainsKey (string key)
		{
			return values.ContainsKey (key);
		}

		public bool Remove (string key)
		{
			return values.Remove (key);
		}

		/// <summary>
		/// The value for the key as the indexer gives it; default(T) when there is none.
		/// </summary>
		public T Get (string key)
		{
			return this [key];
		}

		public T this [string key] {
			get {
				T stored;
				if (values.TryGetValue (key, out stored))
					return stored;
				if (picker != null && key.IndexOf ('|') >= 0) {
					string[] ends = key.Split ('|');
				
					if (ends.Length > 1) {
						return picker (ends);
					}
				}
				
				return default (T);
			}
			set {
				values [key] = value;
			}
		}

		public T this [string key, string key2] {
			get {
				// Overloads join parts with '|', so a part that itself holds '|' yields more split
				// pieces than were passed.
				return this [key + "|" + key2];
			}
		}

		public T this [string key, string key2, string key3] {
			get {
				return this [key + "|" + key2 + "|" + key3];
			}
		}

		public T this [string key, string key2, string key3, string key4] {
			get {
				return this [key + "|" + key2 + "|" + key3 + "|" + key4];
			}
		}
	
		/// <summary>
		/// The stored keys and values.
		/// </summary>
		public System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, T>> Pairs {
			get { return values; }
		}
}

}
