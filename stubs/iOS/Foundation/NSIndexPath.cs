// Stand-in of the iOS SDK: an index path (section and row/item).
using System;
using System.Linq;

namespace Foundation
{
	public class NSIndexPath : NSObject, IComparable<NSIndexPath>
	{
		readonly nint [] indexes;

		NSIndexPath (nint [] indexes) { this.indexes = indexes; }

		public static NSIndexPath FromRowSection (nint row, nint section) => new NSIndexPath (new [] { section, row });
		public static NSIndexPath FromItemSection (nint item, nint section) => new NSIndexPath (new [] { section, item });
		public static NSIndexPath FromIndex (nuint index) => new NSIndexPath (new [] { (nint) index });
		public static NSIndexPath Create (params int [] indexes) => new NSIndexPath (indexes.Select (i => (nint) i).ToArray ());
		public static NSIndexPath Create (params nint [] indexes) => new NSIndexPath ((nint []) indexes.Clone ());

		public nint Section => indexes.Length > 0 ? indexes [0] : 0;
		public nint Row => indexes.Length > 1 ? indexes [1] : 0;
		public nint Item => Row;
		public nint Length => indexes.Length;
		public nuint IndexAtPosition (nint position) => (nuint) indexes [position];
		public nuint [] GetIndexes () => indexes.Select (i => (nuint) i).ToArray ();

		public nint Compare (NSIndexPath other) => CompareTo (other);

		public int CompareTo (NSIndexPath other)
		{
			if (other == null)
				return 1;
			for (int i = 0; i < Math.Min (indexes.Length, other.indexes.Length); i++)
				if (indexes [i] != other.indexes [i])
					return indexes [i] < other.indexes [i] ? -1 : 1;
			return indexes.Length.CompareTo (other.indexes.Length);
		}

		public override bool Equals (object obj) => obj is NSIndexPath p && CompareTo (p) == 0;
		public override int GetHashCode () => indexes.Aggregate (17, (h, i) => h * 31 + i.GetHashCode ());
		public override string ToString () => "{" + string.Join (", ", indexes) + "}";
	}
}
