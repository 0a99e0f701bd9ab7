using System.Collections.Generic;

namespace Pelvedor
{
    /// <summary>
    /// Linked list paired with a lookup from value to node.
    /// </summary>
    class IndexedLinkedList<T>
    {
        LinkedList<T> data;
        Dictionary<T, LinkedListNode<T>> index;

        public IndexedLinkedList()
        {
            data = new LinkedList<T>();
            index = new Dictionary<T, LinkedListNode<T>>();
        }

        public int Count { get { return data.Count; } }

        public void Clear()
        {
            data.Clear();
            index.Clear();
        }
        /// <summary>
        /// Throws on an empty list, because there is no first node.
        /// </summary>
        public T First { get { return data.First.Value; } }

        /// <summary>
        /// Rotates the head to the tail. The node must be removed before it is re-added, because a
        /// node can belong to only one list.
        /// </summary>
        internal void MoveFirstToLast()
        {
            var first = data.First;
            
            data.Remove(first);
            data.AddLast(first);
       
        }
    }
}
