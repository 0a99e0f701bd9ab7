// Stand-in of the iOS SDK: an ordered, fixed list of objects.
using System.Collections.Generic;
using System.Linq;

namespace Foundation
{
	public class NSArray : NSObject
	{
		readonly List<NSObject> items;

		public NSArray (params NSObject [] items)
		{
			this.items = new List<NSObject> (items ?? new NSObject [0]);
		}

		public nuint Count => (nuint) items.Count;

		public T GetItem<T> (nuint index) where T : class => items [(int) index] as T;

		public static NSArray FromStrings (params string [] items) =>
			new NSArray ((items ?? new string [0]).Select (s => (NSObject) (NSString) s).ToArray ());
	}
}
