using System.Collections.Generic;
using System.Linq;

namespace Pelvedor
{
	/// <summary>
	/// One group of a grouped list: its key, the index of its first item and how many items it has.
	/// </summary>
	internal class DataGroup
	{
		public string Key;
		public uint start;
		public int groupCount;

		internal static DataGroup CreateGroup (string key)
		{
			return new DataGroup { Key = key };
		}

		/// <summary>
		/// The group with the given key, or null.
		/// </summary>
		internal static DataGroup GetItemByKey (IList<DataGroup> groups, string key)
		{
			return groups.FirstOrDefault (g => g.Key == key);
		}

		public override string ToString ()
		{
			return Key;
		}
	}
}
