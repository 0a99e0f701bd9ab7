using System;
using System.Collections.Generic;

namespace Pelvedor
{
	class CyclicList<T>
	{
		List<T> _items;

		public event Action<CyclicList<T>, T> Changed;
		public int Size;

		public List<T> Items { get { return _items; } }

		public CyclicList (int size = 10)
		{
			_items = new List<T>(size);
		}

		void FireChanged (T item)
		{
			if (Changed != null)
				Changed (this, item);
		}
	}
}
