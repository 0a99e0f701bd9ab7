// Replacement of the backend's video calls (the app's CallUp, at the portal's address) for this
// project's runs and tests: video{channel} lists a channel's videos (name, description, date, plays,
// likes, a 200-wide preview served from data/images, the stream as its file), video{id} answers the
// video's streams (HLS by CDN), subscribed?video= tells whether the device follows a video and
// subscribe?video=&fcmToken=&deviceToken= makes it follow, video?profile={channel}{file} answers the
// profile's configuration (the address of its channel's list). Videos and subscriptions live in
// data/videos/Videos.json. A name that is a table of the portal (e.g. Videos) is the portal's.
using System;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pelvedor.Servers
{
    internal sealed class VideoCallUp : IApi
    {
        const string Base = "/webservice.svc/";

        Server server;

        string DataFile
        {
            get { return Path.Combine(server.DataFolder, "videos", "Videos.json"); }
        }

        public void Register(Router router, Server server)
        {
            this.server = server;
            router.Map("GET", Base + "video", Video);
            router.Map("GET", Base + "subscribed", Subscribed);
            router.Map("GET", Base + "subscribe", Subscribe);
        }

        void Video(Exchange exchange)
        {
            var name = exchange.Path.Substring(Base.Length);
            if (server.FindFile("tables", name, ".xml") != null)
            {
                exchange.Rest = name;
                server.Portal.Get(exchange);
                return;
            }
            if (exchange.Query["profile"] != null)
            {
                Profile(exchange);
                return;
            }
            var key = exchange.Rest;
            JObject data;
            lock (server.Sync)
            {
                data = JObject.Parse(File.ReadAllText(DataFile));
            }
            var videos = data["videos"].OfType<JObject>().ToList();
            var video = videos.FirstOrDefault(v => (string)v["id"] == key);
            if (video != null)
            {
                var cdns = new JObject { { "local", new JObject { { "url", video["stream"] } } } };
                Answer(exchange, 200, new JObject { { "request", new JObject { { "files", new JObject { { "hls", new JObject { { "default_cdn", "local" }, { "cdns", cdns } } } } } } } });
                return;
            }
            var channel = videos.Where(v => string.Equals((string)v["channel"], key, StringComparison.OrdinalIgnoreCase)).ToList();
            if (channel.Count == 0)
            {
                Answer(exchange, 404, new JObject { { "error", "No channel or video " + key } });
                return;
            }
            var host = "http://" + exchange.Header("Host") + Base + "ImageDownload?id=";
            Answer(exchange, 200, new JObject { { "Data", new JArray(channel.Select(v => new JObject {
                { "uri", "/videos/" + v["id"] },
                { "name", v["name"] },
                { "description", v["description"] },
                { "created_time", v["created"] },
                { "duration", (int)v["minutes"] * 60 },
                { "Url", "https://vimeo.example/" + v["id"] },
                { "Thumbnails", new JArray(new JObject { { "Width", 200 }, { "Uri", host + v["image"] } }) },
                { "Files", new JArray(new JObject { { "Quality", 1 }, { "Uri", v["stream"] } }) },
                { "StatsNumPlays", v["plays"] },
                { "StatsNumLikes", v["likes"] },
            })) } });
        }

        /// <summary>
        /// video?profile={channel}{file}: the profile's configuration, whose Url lists the videos of
        /// the channel the profile belongs to.
        /// </summary>
        void Profile(Exchange exchange)
        {
            var profile = exchange.Query["profile"];
            string channel;
            lock (server.Sync)
            {
                channel = JObject.Parse(File.ReadAllText(DataFile))["videos"].Select(v => (string)v["channel"])
                    .FirstOrDefault(c => profile.StartsWith(c, StringComparison.OrdinalIgnoreCase));
            }
            if (channel == null)
            {
                Answer(exchange, 404, new JObject { { "error", "No channel for profile " + profile } });
                return;
            }
            var url = "http://" + exchange.Header("Host") + Base + "video" + channel;
            Answer(exchange, 200, new JObject { { "Data", new JArray(new JObject { { "name", profile }, { "Url", url } }) } });
        }

        void Subscribed(Exchange exchange)
        {
            var video = exchange.Query["video"];
            bool subscribed;
            lock (server.Sync)
            {
                subscribed = JObject.Parse(File.ReadAllText(DataFile))["subscriptions"].Any(s => (string)s["video"] == video);
            }
            Answer(exchange, 200, new JObject { { "HasSubscribed", subscribed } });
        }

        void Subscribe(Exchange exchange)
        {
            var video = exchange.Query["video"];
            if (string.IsNullOrEmpty(video))
            {
                Answer(exchange, 400, new JObject { { "error", "video is required" } });
                return;
            }
            lock (server.Sync)
            {
                var data = JObject.Parse(File.ReadAllText(DataFile));
                ((JArray)data["subscriptions"]).Add(new JObject { { "video", video }, { "fcmToken", exchange.Query["fcmToken"] }, { "deviceToken", exchange.Query["deviceToken"] } });
                File.WriteAllText(DataFile, data.ToString());
            }
            Answer(exchange, 200, new JObject { { "HasSubscribed", true } });
        }

        static void Answer(Exchange exchange, int status, JObject value)
        {
            exchange.Bytes(status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(value.ToString(Formatting.None)));
        }
    }
}
