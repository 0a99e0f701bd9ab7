// Stand-in of the iOS SDK: a sorted set of indexes.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Foundation
{
	public class NSIndexSet : NSObject, IEnumerable<nuint>
	{
		protected readonly SortedSet<nuint> items = new SortedSet<nuint> ();

		public NSIndexSet () { }
		public NSIndexSet (nuint value) { items.Add (value); }
		public NSIndexSet (int value) { items.Add ((nuint) value); }

		public static NSIndexSet FromArray (int [] items)
		{
			var s = new NSIndexSet ();
			foreach (var i in items ?? new int [0])
				s.items.Add ((nuint) i);
			return s;
		}

		public static NSIndexSet FromNSRange (NSRange range)
		{
			var s = new NSIndexSet ();
			for (nint i = 0; i < range.Length; i++)
				s.items.Add ((nuint) (range.Location + i));
			return s;
		}

		public nuint Count => (nuint) items.Count;
		public nuint FirstIndex => items.Count == 0 ? unchecked ((nuint) ulong.MaxValue) : items.Min;
		public nuint LastIndex => items.Count == 0 ? unchecked ((nuint) ulong.MaxValue) : items.Max;
		public bool Contains (nuint index) => items.Contains (index);
		public nuint [] ToArray () => items.ToArray ();

		public IEnumerator<nuint> GetEnumerator () => items.GetEnumerator ();
		IEnumerator IEnumerable.GetEnumerator () => items.GetEnumerator ();
	}

	public struct NSRange
	{
		public nint Location;
		public nint Length;

		public NSRange (nint start, nint len) { Location = start; Length = len; }
	}
}
