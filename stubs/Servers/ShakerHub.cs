// Replacement of the product's shaker hub and its time server for this project's runs and tests.
// The hub (under /shaker/, the app's setting ShakerServiceUrl) gives a device its member id
// (selfinfo), keeps the members, takes each shake and answers the shakes of other members made
// within the window of data/shaker/hub.json (and near enough where both give a location), keeps
// each confirm or deny of a request and finds members by device. The time server answers a TCP
// connection with one line, the time (UTC, yyyy-MM-ddTHH:mm:ss.fffZ), on 127.0.0.1 at the port of
// the setting PELVEDOR_TIMESERVER_PORT (9430, the code's port, when not set).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pelvedor.Servers
{
    internal sealed class ShakerHub : IApi
    {
        /// <summary>
        /// The coordinates and offset a device gives when it knows no location.
        /// </summary>
        const double NoLocation = 999999.0, NoOffset = 1000.0;

        static readonly Dictionary<int, TcpListener> timeServers = new Dictionary<int, TcpListener>();

        Server server;

        public void Register(Router router, Server server)
        {
            this.server = server;
            router.Map("GET", "/shaker/selfinfo", NewMember);
            router.Map("POST", "/shaker/selfinfo", StoreMember);
            router.Map("POST", "/shaker/shake", Shake);
            router.Map("POST", "/shaker/confirm", Confirm);
            router.Map("POST", "/shaker/members/", Location);
            router.Map("GET", "/shaker/members", FindMembers);
            StartTimeServer();
        }

        string File(string name)
        {
            return Path.Combine(server.DataFolder, "shaker", name);
        }

        JArray Load(string name)
        {
            var file = File(name);
            return System.IO.File.Exists(file) ? JArray.Parse(System.IO.File.ReadAllText(file)) : new JArray();
        }

        void Save(string name, JArray items)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(File(name)));
            System.IO.File.WriteAllText(File(name), items.ToString(Formatting.Indented));
        }

        static JObject ParseObject(Exchange exchange)
        {
            try
            {
                return JObject.Parse(exchange.BodyText);
            }
            catch (JsonException)
            {
                exchange.Text(400, "The body is not a JSON object");
                return null;
            }
        }

        static void Json(Exchange exchange, int status, JToken value)
        {
            exchange.Bytes(status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(value.ToString(Formatting.None)));
        }

        /// <summary>
        /// A new member id for a device that asks for its own information.
        /// </summary>
        void NewMember(Exchange exchange)
        {
            Json(exchange, 200, new JObject { ["Id"] = "m-" + Guid.NewGuid().ToString("N").Substring(0, 12) });
        }

        /// <summary>
        /// The member (Id, DeviceId, Name, PhotoId, location) is kept, replacing the one of that id.
        /// </summary>
        void StoreMember(Exchange exchange)
        {
            var self = ParseObject(exchange);
            if (self == null)
                return;
            if (string.IsNullOrEmpty((string)self["Id"]) || string.IsNullOrEmpty((string)self["DeviceId"]))
            {
                exchange.Text(400, "Id and DeviceId are required");
                return;
            }
            lock (server.Sync)
            {
                var members = Load("members.json");
                var known = members.OfType<JObject>().FirstOrDefault(m => (string)m["Id"] == (string)self["Id"]);
                if (known != null)
                    known.Remove();
                members.Add(self);
                Save("members.json", members);
            }
            exchange.Text(200, "OK");
        }

        /// <summary>
        /// Keeps the shake with the hub's time and answers the shakes of other members within the
        /// window before or after it, near enough where both give a location.
        /// </summary>
        void Shake(Exchange exchange)
        {
            var shake = ParseObject(exchange);
            if (shake == null)
                return;
            if (string.IsNullOrEmpty((string)shake["Id"]))
            {
                exchange.Text(400, "Id is required");
                return;
            }
            var now = DateTime.UtcNow;
            shake["At"] = now.ToString("o", CultureInfo.InvariantCulture);
            JArray matches;
            lock (server.Sync)
            {
                var window = TimeSpan.FromSeconds(WindowSeconds());
                var shakes = Load("shakes.json");
                matches = new JArray(shakes.OfType<JObject>()
                    .Where(other => (string)other["Id"] != (string)shake["Id"])
                    .Where(other => (now - DateTime.Parse((string)other["At"], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)).Duration() <= window)
                    .Where(other => Near(shake, other))
                    .GroupBy(other => (string)other["Id"]).Select(g => g.Last())
                    .Select(other => { var copy = (JObject)other.DeepClone(); copy.Remove("At"); return copy; }));
                shakes.Add(shake);
                Save("shakes.json", shakes);
            }
            Json(exchange, 200, matches);
        }

        int WindowSeconds()
        {
            var file = File("hub.json");
            if (!System.IO.File.Exists(file))
                return 10;
            return (int?)JObject.Parse(System.IO.File.ReadAllText(file))["WindowSeconds"] ?? 10;
        }

        /// <summary>
        /// Two shakes are near when either gives no location, or when they lie within the sum of
        /// their offsets (degrees) of each other.
        /// </summary>
        static bool Near(JObject a, JObject b)
        {
            double? aLat = (double?)a["Lat"], aLng = (double?)a["Lng"], aOffset = (double?)a["GeoOffset"];
            double? bLat = (double?)b["Lat"], bLng = (double?)b["Lng"], bOffset = (double?)b["GeoOffset"];
            if (aLat == null || aLng == null || bLat == null || bLng == null || aLat >= NoLocation || bLat >= NoLocation
                || (aOffset ?? NoOffset) >= NoOffset || (bOffset ?? NoOffset) >= NoOffset)
                return true;
            var reach = aOffset.Value + bOffset.Value;
            return Math.Abs(aLat.Value - bLat.Value) <= reach && Math.Abs(aLng.Value - bLng.Value) <= reach;
        }

        /// <summary>
        /// Confirm or Deny (exactly one) names the member who answers, Attendee the member whose
        /// shake is answered; the answer is kept.
        /// </summary>
        void Confirm(Exchange exchange)
        {
            var answer = ParseObject(exchange);
            if (answer == null)
                return;
            string confirm = (string)answer["Confirm"], deny = (string)answer["Deny"], attendee = (string)answer["Attendee"];
            if ((confirm == null) == (deny == null) || string.IsNullOrEmpty(attendee))
            {
                exchange.Text(400, "Exactly one of Confirm and Deny, and the Attendee, are required");
                return;
            }
            lock (server.Sync)
            {
                if (!Load("shakes.json").OfType<JObject>().Any(s => (string)s["Id"] == attendee))
                {
                    exchange.Text(404, "No shake of " + attendee);
                    return;
                }
                var answers = Load("confirmations.json");
                answers.Add(new JObject
                {
                    ["Member"] = confirm ?? deny,
                    ["Attendee"] = attendee,
                    ["Confirmed"] = confirm != null,
                    ["At"] = DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture)
                });
                Save("confirmations.json", answers);
            }
            exchange.Text(200, "OK");
        }

        /// <summary>
        /// members/{deviceId}/location: the member of that device gets the location (Lat, Lng,
        /// GeoOffset).
        /// </summary>
        void Location(Exchange exchange)
        {
            var parts = exchange.Rest.Split('/');
            if (parts.Length != 2 || parts[1] != "location")
            {
                exchange.Text(404, "Not found");
                return;
            }
            var deviceId = Uri.UnescapeDataString(parts[0]);
            var location = ParseObject(exchange);
            if (location == null)
                return;
            lock (server.Sync)
            {
                var members = Load("members.json");
                var member = members.OfType<JObject>().FirstOrDefault(m => (string)m["DeviceId"] == deviceId);
                if (member == null)
                {
                    exchange.Text(404, "No member of device " + deviceId);
                    return;
                }
                foreach (var name in new[] { "Lat", "Lng", "GeoOffset" })
                    if (location[name] != null)
                        member[name] = location[name];
                Save("members.json", members);
            }
            exchange.Text(200, "OK");
        }

        /// <summary>
        /// members?q=deviceid "X": the members of that device (id, name, identity, devicetype).
        /// </summary>
        void FindMembers(Exchange exchange)
        {
            var query = exchange.Query["q"] ?? "";
            const string prefix = "deviceid \"";
            if (!query.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) || !query.EndsWith("\"") || query.Length <= prefix.Length)
            {
                exchange.Text(400, "Expected q=deviceid \"ID\"");
                return;
            }
            var deviceId = query.Substring(prefix.Length, query.Length - prefix.Length - 1);
            JArray found;
            lock (server.Sync)
            {
                found = new JArray(Load("members.json").OfType<JObject>()
                    .Where(m => (string)m["DeviceId"] == deviceId)
                    .Select(m => new JObject
                    {
                        ["id"] = m["Id"],
                        ["name"] = m["Name"],
                        ["identity"] = m["Identity"] ?? m["Id"],
                        ["devicetype"] = m["DeviceType"] ?? m["DeviceId"]
                    }));
            }
            Json(exchange, 200, found);
        }

        /// <summary>
        /// The time server of the setting's port, started once for the program.
        /// </summary>
        static void StartTimeServer()
        {
            int port;
            if (!int.TryParse(System.Environment.GetEnvironmentVariable("PELVEDOR_TIMESERVER_PORT"), out port))
                port = 9430;
            lock (timeServers)
            {
                if (timeServers.ContainsKey(port))
                    return;
                var listener = new TcpListener(IPAddress.Loopback, port);
                try
                {
                    listener.Start();
                }
                catch (SocketException e)
                {
                    Console.Error.WriteLine("Time server not started on port " + port + ": " + e.Message);
                    return;
                }
                timeServers[port] = listener;
                var loop = new Thread(() => ServeTime(listener)) { IsBackground = true, Name = "Pelvedor.Servers time" };
                loop.Start();
            }
        }

        static void ServeTime(TcpListener listener)
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    continue;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                using (client)
                using (var writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)))
                {
                    try
                    {
                        writer.Write(DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture) + "\n");
                    }
                    catch (IOException)
                    {
                    }
                }
            }
        }
    }
}
