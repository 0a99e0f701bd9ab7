using System;

namespace Pelvedor
{
    /// <summary>
    /// The music of one item: its feed's address, kept in the connector's URL cache under the key
    /// that CacheKeyCreator makes of it; Result is what the cache holds for that key.
    /// </summary>
    internal class MRDataSource : IDataSource
    {
        readonly UrlCache<string, string> cache;
        string data;
        bool updating;

        public event DataSourceUpdateCompletedEventHandler UpdateCompleted;
        public event DataSourceUpdateFailedEventHandler UpdateFailed;
        public event Action DidStartParsing;
        public event Action DidStartUpdating;

        internal MRDataSource(UrlCache<string, string> cache)
        {
            this.cache = cache;
        }

        /// <summary>
        /// Makes the cache key of the feed's address.
        /// </summary>
        internal Func<string, string> CacheKeyCreator { get; set; }

        /// <summary>
        /// The address of the item's feed.
        /// </summary>
        internal string Url { get; set; }

        public object Result { get { return data; } }

        public bool IsUpdateRequired { get { return data == null || !cache.IsFresh(CacheKeyCreator(Url)); } }

        public bool IsSwitchingDataSource { get { return false; } }

        /// <summary>
        /// Reads the feed through the cache, which fetches it again once it is stale or when
        /// forceRefresh asks.
        /// </summary>
        public void Update(bool forceRefresh = false)
        {
            if (updating)
                return;
            if (string.IsNullOrEmpty(Url))
            {
                UpdateFailed?.Invoke(this, new DataSourceUpdateFailedEventArgs(new InvalidOperationException("The item names no feed."), Url));
                return;
            }
            updating = true;
            if (forceRefresh)
                cache.ReclaimMemory();
            var key = CacheKeyCreator(Url);
            DidStartUpdating?.Invoke();
            cache.BeginGetData(key, () =>
            {
                DidStartParsing?.Invoke();
                data = cache[key];
                updating = false;
                UpdateCompleted?.Invoke(this, new DataSourceUpdateCompletedEventArgs(data, null, key));
            }, ex =>
            {
                updating = false;
                UpdateFailed?.Invoke(this, new DataSourceUpdateFailedEventArgs(ex, key));
            });
        }

        /// <summary>
        /// The feed's address holds all it needs, so there are no parameters to bind.
        /// </summary>
        public void BindValues()
        {
        }

        /// <summary>
        /// The address is used as it comes; there is nothing to map.
        /// </summary>
        public void MapValues()
        {
        }
    }
}
