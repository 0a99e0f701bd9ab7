using System;
using System.Collections.Generic;

namespace Pelvedor
{
    internal static class IENumerableExtensions
    {
        /// <summary>
        /// A null sequence is a no-op rather than an exception; a null mapFunction still throws on
        /// the first item. Gives the sequence back (callers use it as a value).
        /// </summary>
        public static IEnumerable<T> ForEach<T>(this IEnumerable<T> @enum, Action<T> mapFunction)
        {
            if (@enum == null)
                return @enum;
            foreach (T obj in @enum)
                mapFunction(obj);
            return @enum;
        }

        /// <summary>
        /// A new list holding the items, so changing it leaves the source as it is.
        /// </summary>
        public static List<T> List<T>(this IEnumerable<T> @enum)
        {
            return new List<T>(@enum);
        }

        /// <summary>
        /// Whether the value is one of the items; a null sequence holds none.
        /// </summary>
        public static bool In<T>(this T value, IEnumerable<T> items)
        {
            return items != null && System.Linq.Enumerable.Contains(items, value);
        }

        /// <summary>
        /// Whether the value is one of the values given.
        /// </summary>
        public static bool In<T>(this T value, params T[] items)
        {
            return In(value, (IEnumerable<T>)items);
        }

        /// <summary>
        /// The items in ascending order of the key; equal keys keep their order.
        /// </summary>
        public static IEnumerable<T> OrderByAscending<T, TKey>(this IEnumerable<T> @enum, Func<T, TKey> key)
        {
            return System.Linq.Enumerable.ToList(System.Linq.Enumerable.OrderBy(@enum, key));
        }

        /// <summary>
        /// Calls the action with each item, over a copy, so the action may change the source.
        /// </summary>
        public static void ApplyAll<T>(this IEnumerable<T> @enum, Action<T> action)
        {
            foreach (T obj in new List<T>(@enum))
                action(obj);
        }

        /// <summary>
        /// Calls the action with each item and its index.
        /// </summary>
        public static void ApplyAllWithIndex<T>(this IList<T> list, Action<T, int> action)
        {
            for (int i = 0; i < list.Count; i++)
                action(list[i], i);
        }
    }
}
