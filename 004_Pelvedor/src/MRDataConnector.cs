/*
 * Connector for the "Muziek" widget: each item's MuziekUrl is set on this connector's single
 * MRDataSource, and every connector shares one static UrlCache.
 */
using System;
using Foundation;

namespace Pelvedor
{
    [DataConnector("Muziek", 3, "AudioRSS")]
    [Preserve(AllMembers = true)]
    class MRDataConnector : DataConnector<IDataSource>
    {
        internal static UrlCache<string, string> cache;

        /// <summary>
        /// The static constructor runs before any instance exists, so this initializer always
        /// receives the cache.
        /// </summary>
        readonly MRDataSource dataSource = new MRDataSource(cache);

        public MRDataConnector()
        {
            dataSource.CacheKeyCreator = k => k;
        }

        static MRDataConnector()
        {

            cache = new UrlCache<string, string>()
            {
                NeedsUpdate = delegate(string url, DateTime lastCheck)
                {
                    // True once more than an hour has passed since the last check: at exactly one
                    // hour Compare returns 0, so the result is false.
                    if (DateTime.Compare(lastCheck.AddHours(1), DateTime.Now) < 0)
                    {
                        return true;
                    }

                    return false;
                },
                Download = delegate(string url)
                {
                    // The value stored for an address is the address itself.
                    return url; 
                }
            };
        }

        /// <summary>
        /// The item's music comes from the address it names.
        /// </summary>
        protected override IDataSource MakeDataSource(ApplicationItem properties)
        {
            dataSource.Url = properties[Environment.WidgetPropertyNames.MuziekUrl];
            return dataSource;
        }
    }
}
