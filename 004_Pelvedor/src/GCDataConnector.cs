/*
 * Sets up reading the events of a Google Calendar through its REST API. The GC classes are
 * serializable shapes of the event JSON: a user, plus the start, end and original start times. In
 * that API, all-day events fill date and timed events fill dateTime. GCDataConnector2 builds the
 * events URL for an application item and passes it, together with a cache shared by all instances,
 * to a GCDataSource.
 */
using System;
using Foundation;
using Newtonsoft.Json;

namespace Pelvedor
{
    /// <summary>
    /// Preserve(AllMembers = true) stops the linker from removing members that are reached only
    /// through serialization.
    /// </summary>
    [Serializable]
    [Preserve(AllMembers = true)]
    public class GCUser
    {
        [System.Runtime.Serialization.DataMemberAttribute ()]
        public string id { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute ()]
        public string email { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute ()]
        public string displayName { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute ()]
        public bool self { get; set; }
    }

    [Serializable]
    [System.Runtime.Serialization.DataContractAttribute (Name = "start")]
    [Preserve(AllMembers = true)]
    public class GCDateStart
    {
        [System.Runtime.Serialization.DataMemberAttribute ()]
        public string date { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute ()]
        public string dateTime { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute ()]
        public string timeZone { get; set; }
    }

    [Serializable]
    [System.Runtime.Serialization.DataContractAttribute (Name = "end")]
    [Preserve(AllMembers = true)]
    public class GCDateEnd
    {
        [System.Runtime.Serialization.DataMemberAttribute ()]
        public string date { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute ()]
        public string dateTime { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute ()]
        public string timeZone { get; set; }
    }

    [Serializable]
    [System.Runtime.Serialization.DataContractAttribute (Name = "originalStartTime")]
    [Preserve(AllMembers = true)]
    public class GCDateOriginal
    {
        [System.Runtime.Serialization.DataMemberAttribute ()]
        public string date { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute ()]
        public string dateTime { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute ()]
        public string timeZone { get; set; }
    }

    [DataConnector ("Events", 5, "GoogleCalendar")]
    [Preserve(AllMembers = true)]
    class GCDataConnector2 : DataConnector<IDataSource>
    {
        const string DEFAULT_API_KEY = "YOUR_API_KEY";

        /// <summary>
        /// Placeholders: {0} is the calendar id, {1} the key, and {2} and {3} the time window.
        /// singleEvents=true expands recurring events into single instances, which
        /// orderBy=startTime requires, and at most 2500 events are returned.
        /// </summary>
        const string CALENDAR_FEED_URL = "https://www.googleapis.com/calendar/v3/calendars/{0}/events?&maxResults=2500&orderBy=startTime&singleEvents=true&timeMin={2}&timeMax={3}&key={1}";

        /// <summary>
        /// Created once in the static constructor and shared by every connector instance and the
        /// data sources it makes.
        /// </summary>
        internal static UrlCache<string, string> cache;

        static GCDataConnector2()
        {
            cache = new UrlCache<string, string>();
        }

        public GCDataConnector2()
        {
            
        }

        /// <summary>
        /// The events of the item's calendar from now until a year ahead.
        /// </summary>
        protected override IDataSource MakeDataSource(ApplicationItem properties)
        {
            // A missing calendar id becomes empty text. The window starts at midnight UTC of the
            // current day, so at 15:30 UTC it still starts at 00:00, and it ends exactly one year
            // later. Both ends are formatted with the invariant culture, end in Z, and are escaped
            // for the query.
            var calendarId = properties[Environment.WidgetPropertyNames.ActiviteitenGoogleCalendarId] ?? string.Empty;
            var from = DateTime.UtcNow.Date;
            var url = string.Format(CALENDAR_FEED_URL, Uri.EscapeDataString(calendarId), DEFAULT_API_KEY,
                Uri.EscapeDataString(from.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", System.Globalization.CultureInfo.InvariantCulture)),
                Uri.EscapeDataString(from.AddYears(1).ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", System.Globalization.CultureInfo.InvariantCulture)));
            return new GCDataSource(cache, url);
        }
    }
}
