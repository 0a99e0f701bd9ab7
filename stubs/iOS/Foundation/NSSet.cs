// Stand-in of the iOS SDK: an unordered set of objects, enumerated in insertion order.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Foundation
{
	public class NSSet : NSObject, IEnumerable<NSObject>
	{
		readonly List<NSObject> items = new List<NSObject> ();

		public NSSet (params NSObject [] objs)
		{
			foreach (var o in objs)
				if (!items.Contains (o))
					items.Add (o);
		}

		public nuint Count => (nuint) items.Count;
		public NSObject AnyObject => items.FirstOrDefault ();

		public T [] ToArray<T> () where T : NSObject => items.OfType<T> ().ToArray ();
		public bool Contains (NSObject obj) => items.Contains (obj);

		public IEnumerator<NSObject> GetEnumerator () => items.GetEnumerator ();
		IEnumerator IEnumerable.GetEnumerator () => items.GetEnumerator ();
	}
}
