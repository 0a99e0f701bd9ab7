using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Pelvedor
{
    /// <summary>
    /// The events of one Google Calendar feed, fetched through the connector's URL cache and read
    /// from the calendar JSON; Result is the feed's list of events.
    /// </summary>
    internal class GCDataSource : IDataSource
    {
        readonly UrlCache<string, string> cache;
        readonly string url;
        List<Item> events;
        bool updating;

        public event DataSourceUpdateCompletedEventHandler UpdateCompleted;
        public event DataSourceUpdateFailedEventHandler UpdateFailed;
        public event Action DidStartParsing;
        public event Action DidStartUpdating;

        internal GCDataSource(UrlCache<string, string> cache, string url)
        {
            this.cache = cache;
            this.url = url;
        }

        public object Result { get { return events; } }

        public bool IsUpdateRequired { get { return events == null || !cache.IsFresh(url); } }

        public bool IsSwitchingDataSource { get { return false; } }

        /// <summary>
        /// Loads the feed: a copy fresh in the cache is used as it is, unless forceRefresh asks for
        /// a new download.
        /// </summary>
        public void Update(bool forceRefresh = false)
        {
            if (updating)
                return;
            updating = true;
            if (forceRefresh)
                cache.ReclaimMemory();
            DidStartUpdating?.Invoke();
            cache.BeginGetData(url, () =>
            {
                try
                {
                    DidStartParsing?.Invoke();
                    var root = JsonConvert.DeserializeObject<GoogleCalendarRootObject>(cache[url] ?? string.Empty);
                    events = root?.items ?? new List<Item>();
                }
                catch (JsonException ex)
                {
                    Failed(ex);
                    return;
                }
                updating = false;
                UpdateCompleted?.Invoke(this, new DataSourceUpdateCompletedEventArgs(null, events, url));
            }, Failed);
        }

        void Failed(Exception ex)
        {
            updating = false;
            UpdateFailed?.Invoke(this, new DataSourceUpdateFailedEventArgs(ex, url));
        }

        /// <summary>
        /// The feed's address holds all it needs, so there are no parameters to bind.
        /// </summary>
        public void BindValues()
        {
        }

        /// <summary>
        /// The events are read as they come; there is nothing to map.
        /// </summary>
        public void MapValues()
        {
        }
    }
}
