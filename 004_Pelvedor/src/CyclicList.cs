/*
 * A bounded list that keeps only the newest Size items, dropping from the front as new ones
 * arrive, and raises Changed with the list and the added item after every Add.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Pelvedor
{
	class CyclicList<T> : IEnumerable<T>
	{
		List<T> _items;

		public event Action<CyclicList<T>, T> Changed;
		public int Size;

		public List<T> Items { get { return _items; } }

		public CyclicList (int size = 10)
		{
			_items = new List<T>(size);
			Size = size;
		}

		/// <summary>
		/// Adds the item; once Size items are held, the oldest is dropped first.
		/// </summary>
		public void Add (T item)
		{
			// With Size 3 holding a,b,c, adding d gives b,c,d; with Size 0 the list is emptied and
			// then holds the one new item.
			while (_items.Count >= Size && _items.Count > 0)
				_items.RemoveAt (0);

			_items.Add (item);
			FireChanged (item);
		}

		public IEnumerator<T> GetEnumerator ()
		{
			return _items.GetEnumerator ();
		}

		IEnumerator IEnumerable.GetEnumerator ()
		{
			return GetEnumerator ();
		}

		void FireChanged (T item)
		{
			if (Changed != null)
				Changed (this, item);
		}
	}
}
