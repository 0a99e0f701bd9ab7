using System;

namespace Pelvedor
{
	[Foundation.Preserve (AllMembers = true)]
	class StringLookup<T>
	{
		Func<string[], T> picker;

		public StringLookup (Func<string[], T> picker = null)
		{
			this.picker = picker;
		}

		/// <summary>
		/// Keys without '|', or with no picker, give default(T); a picker always receives at least
		/// two parts, e.g. "a|b" gives ["a","b"].
		/// </summary>
		public T this [string key] {
			get {
				if (picker != null && key.IndexOf ('|') >= 0) {
					string[] ends = key.Split ('|');
				
					if (ends.Length > 1) {
						return picker (ends);
					}
				}
				
				return default (T);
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
	}

}
