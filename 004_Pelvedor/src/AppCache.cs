using System.Collections.Generic;

namespace Pelvedor
{
    /// <summary>
    /// Keeps, per item and list, how many times the cached data was marked out of date; data
    /// loaded with an older count is stale.
    /// </summary>
    internal class AppCache<T>
    {
        readonly Dictionary<string, int> timeDiffs = new Dictionary<string, int>();

        internal void IncrementTimeDiff(ApplicationItem item, CMSList list)
        {
            var key = (item != null ? item.Id.ToString() : string.Empty) + "/" + (list != null ? list.Name : string.Empty);
            lock (timeDiffs)
            {
                int count;
                timeDiffs.TryGetValue(key, out count);
                timeDiffs[key] = count + 1;
            }
        }
    }
}
