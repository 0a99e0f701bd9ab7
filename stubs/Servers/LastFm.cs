// Replacement of the Last.fm web API (2.0) for this project's runs and tests: geo.getEvents, the
// coming events of a place, from data/lastfm/events.json; the place is matched with the venue's
// city or country, the events are sorted by start date and paged with limit and page as Last.fm
// pages them. Errors are Last.fm's JSON errors (6: missing parameter, 3: unknown method).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.Script.Serialization;

namespace Pelvedor.Servers
{
    internal sealed class LastFm : IApi
    {
        readonly JavaScriptSerializer json = new JavaScriptSerializer();
        Server server;

        public void Register(Router router, Server server)
        {
            this.server = server;
            router.Map("GET", "/2.0/", Get);
        }

        void Get(Exchange exchange)
        {
            var query = exchange.Query;
            if (!string.Equals(query["method"], "geo.getevents", StringComparison.OrdinalIgnoreCase))
            {
                Error(exchange, 3, "Invalid Method - No method with that name in this package");
                return;
            }
            if (string.IsNullOrEmpty(query["api_key"]))
            {
                Error(exchange, 10, "Invalid API key - You must be granted a valid key by last.fm");
                return;
            }
            var location = query["location"];
            if (string.IsNullOrEmpty(location))
            {
                Error(exchange, 6, "Invalid parameters - location required");
                return;
            }
            int limit = 10, page = 1;
            if (query["limit"] != null && (!int.TryParse(query["limit"], out limit) || limit < 1)
                || query["page"] != null && (!int.TryParse(query["page"], out page) || page < 1))
            {
                Error(exchange, 6, "Invalid parameters - limit and page are positive numbers");
                return;
            }
            var events = Events()
                .Where(e => Matches(e, "city", location) || Matches(e, "country", location))
                .OrderBy(e => DateTime.Parse((string)e["startDate"], CultureInfo.InvariantCulture))
                .ToList();
            if (events.Count == 0)
            {
                Error(exchange, 6, "No events found for this location");
                return;
            }
            var answer = new Dictionary<string, object>
            {
                { "event", events.Skip((page - 1) * limit).Take(limit).ToList() },
                { "@attr", new Dictionary<string, object> { { "location", location }, { "page", page.ToString() }, { "perPage", limit.ToString() }, { "totalPages", ((events.Count + limit - 1) / limit).ToString() }, { "total", events.Count.ToString() } } },
            };
            Json(exchange, 200, new Dictionary<string, object> { { "events", answer } });
        }

        static bool Matches(Dictionary<string, object> e, string field, string location)
        {
            var venue = e.ContainsKey("venue") ? e["venue"] as Dictionary<string, object> : null;
            var place = venue != null && venue.ContainsKey("location") ? venue["location"] as Dictionary<string, object> : null;
            return place != null && place.ContainsKey(field) && string.Equals((string)place[field], location, StringComparison.OrdinalIgnoreCase);
        }

        List<Dictionary<string, object>> Events()
        {
            var path = Path.Combine(server.DataFolder, "lastfm", "events.json");
            lock (server.Sync)
            {
                return File.Exists(path) ? json.Deserialize<List<Dictionary<string, object>>>(File.ReadAllText(path)) : new List<Dictionary<string, object>>();
            }
        }

        void Error(Exchange exchange, int code, string message)
        {
            Json(exchange, 200, new Dictionary<string, object> { { "error", code }, { "message", message } });
        }

        void Json(Exchange exchange, int status, object value)
        {
            exchange.Bytes(status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(json.Serialize(value)));
        }
    }
}
