// Stand-in of the iOS SDK: an ordered list of objects; NSMutableArray can be changed.
using System.Collections.Generic;
using System.Linq;

namespace Foundation
{
	public class NSArray : NSObject
	{
		protected readonly List<NSObject> items;

		public NSArray (params NSObject [] items)
		{
			this.items = new List<NSObject> (items ?? new NSObject [0]);
		}

		public nuint Count => (nuint) items.Count;

		public T GetItem<T> (nuint index) where T : class => items [(int) index] as T;

		public static NSArray FromStrings (params string [] items) =>
			new NSArray ((items ?? new string [0]).Select (s => (NSObject) (NSString) s).ToArray ());

		public static NSArray FromNSObjects (params NSObject [] items) => new NSArray (items);
	}

	public class NSMutableArray : NSArray
	{
		public NSMutableArray () { }
		public NSMutableArray (nuint capacity) { }

		public void Add (NSObject obj) => items.Add (obj);
		public void Insert (NSObject obj, nint index) => items.Insert ((int) index, obj);
		public void RemoveObject (nint index) => items.RemoveAt ((int) index);
		public void RemoveAllObjects () => items.Clear ();
	}
}
