// Replacement of the GeoNames search web service for this project's runs and tests: searchJSON
// finds the places of data/geonames/places.json whose name (or alternate names) holds the asked
// q, most populous first, at most maxRows (default 100); a call without username is refused as
// GeoNames refuses it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.Script.Serialization;

namespace Pelvedor.Servers
{
    internal sealed class GeoNames : IApi
    {
        readonly JavaScriptSerializer json = new JavaScriptSerializer();
        Server server;

        public void Register(Router router, Server server)
        {
            this.server = server;
            router.Map("GET", "/searchJSON", Search);
        }

        void Search(Exchange exchange)
        {
            var query = exchange.Query;
            if (string.IsNullOrEmpty(query["username"]))
            {
                Error(exchange, 10, "Please add a username to each call in order for geonames to be able to identify the calling application.");
                return;
            }
            var q = query["q"] ?? query["name"];
            if (string.IsNullOrEmpty(q))
            {
                Error(exchange, 14, "invalid parameter: q or name required");
                return;
            }
            int maxRows = 100;
            if (query["maxRows"] != null && (!int.TryParse(query["maxRows"], out maxRows) || maxRows < 1))
            {
                Error(exchange, 14, "invalid maxRows");
                return;
            }
            var found = Places()
                .Where(p => Names(p).Any(n => n.IndexOf(q, StringComparison.OrdinalIgnoreCase) >= 0 || q.IndexOf(n, StringComparison.OrdinalIgnoreCase) >= 0))
                .OrderByDescending(p => Convert.ToInt64(p.ContainsKey("population") ? p["population"] : 0))
                .ToList();
            Json(exchange, new Dictionary<string, object> { { "totalResultsCount", found.Count }, { "geonames", found.Take(maxRows).ToList() } });
        }

        static IEnumerable<string> Names(Dictionary<string, object> place)
        {
            yield return (string)place["name"];
            if (place.ContainsKey("alternateNames"))
                foreach (var name in ((ArrayList)place["alternateNames"]).Cast<string>())
                    yield return name;
        }

        List<Dictionary<string, object>> Places()
        {
            var path = Path.Combine(server.DataFolder, "geonames", "places.json");
            lock (server.Sync)
            {
                return File.Exists(path) ? json.Deserialize<List<Dictionary<string, object>>>(File.ReadAllText(path)) : new List<Dictionary<string, object>>();
            }
        }

        void Error(Exchange exchange, int value, string message)
        {
            Json(exchange, new Dictionary<string, object> { { "status", new Dictionary<string, object> { { "message", message }, { "value", value } } } });
        }

        void Json(Exchange exchange, object value)
        {
            exchange.Bytes(200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(json.Serialize(value)));
        }
    }
}
