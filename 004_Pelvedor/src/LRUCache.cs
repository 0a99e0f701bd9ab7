using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// A map of at most Capacity items; adding to a full map drops the item used longest ago.
	/// Reading an item counts as using it.
	/// </summary>
	internal class LRUCache<TKey, TData>
	{
		readonly object syncRoot = new object();
		readonly Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TData>>> items = new Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TData>>>();
		readonly LinkedList<KeyValuePair<TKey, TData>> order = new LinkedList<KeyValuePair<TKey, TData>>();

		internal LRUCache(int capacity)
		{
			Capacity = capacity < 1 ? 1 : capacity;
		}

		internal int Capacity { get; private set; }

		internal int Count
		{
			get { lock (syncRoot) return items.Count; }
		}

		internal void Set(TKey key, TData value)
		{
			lock (syncRoot)
			{
				LinkedListNode<KeyValuePair<TKey, TData>> node;
				if (items.TryGetValue(key, out node))
					order.Remove(node);
				else if (items.Count >= Capacity)
				{
					items.Remove(order.Last.Value.Key);
					order.RemoveLast();
				}
				items[key] = order.AddFirst(new KeyValuePair<TKey, TData>(key, value));
			}
		}

		internal bool TryGetValue(TKey key, out TData value)
		{
			lock (syncRoot)
			{
				LinkedListNode<KeyValuePair<TKey, TData>> node;
				if (!items.TryGetValue(key, out node))
				{
					value = default(TData);
					return false;
				}
				order.Remove(node);
				order.AddFirst(node);
				value = node.Value.Value;
				return true;
			}
		}

		internal void Clear()
		{
			lock (syncRoot)
			{
				items.Clear();
				order.Clear();
			}
		}
	}
}
