using System;
using System.Collections.Generic;

namespace Pelvedor
{
    /// <summary>
    /// The app-wide caches of loaded data, one per kind of data.
    /// </summary>
    internal static class DataController
    {
        static readonly Dictionary<Type, object> caches = new Dictionary<Type, object>();

        internal static AppCache<T> AppCache<T>()
        {
            lock (caches)
            {
                object cache;
                if (!caches.TryGetValue(typeof(T), out cache))
                {
                    cache = new AppCache<T>();
                    caches[typeof(T)] = cache;
                }
                return (AppCache<T>)cache;
            }
        }
    }
}
