// Replacement of the app's backends for this project's runs and tests: the RSS feeds that the app
// reads, from data/feeds/{name}.xml (the portal's RSS call is the feed named RSS): a feed is
// answered as it is stored, or with its items filtered by a since date and paged.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceModel.Syndication;
using System.Text;
using System.Xml;

namespace Pelvedor.Servers
{
    internal sealed class Feeds : IApi
    {
        Server server;

        public void Register(Router router, Server server)
        {
            this.server = server;
            router.Map("GET", "/webservice.svc/RSS", exchange => Serve(exchange, "RSS"));
            router.Map("GET", "/feeds/", exchange => Serve(exchange, exchange.Rest));
        }

        void Serve(Exchange exchange, string name)
        {
            if (name.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
            {
                name = name.Substring(0, name.Length - 4);
            }
            string file = server.FindFile("feeds", name, ".xml");
            if (file == null)
            {
                exchange.Text(404, "No feed " + name);
                return;
            }
            byte[] content;
            lock (server.Sync)
            {
                content = File.ReadAllBytes(file);
            }
            var query = exchange.Query;
            if (query["since"] == null && query["page"] == null)
            {
                exchange.Bytes(200, "application/rss+xml", content);
                return;
            }

            DateTimeOffset since = DateTimeOffset.MinValue;
            if (query["since"] != null && !DateTimeOffset.TryParse(query["since"], CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out since))
            {
                exchange.Text(400, "Bad since: " + query["since"]);
                return;
            }
            int page, pageSize;
            if (!exchange.TryPaging(out page, out pageSize))
            {
                return;
            }

            SyndicationFeed feed;
            try
            {
                using (var reader = XmlReader.Create(new MemoryStream(content)))
                {
                    feed = SyndicationFeed.Load(reader);
                }
            }
            catch (Exception ex)
            {
                exchange.Text(500, "Feed " + name + " cannot be read: " + ex.Message);
                return;
            }
            feed.Items = Exchange.PageOf(feed.Items.Where(i => (i.PublishDate != DateTimeOffset.MinValue ? i.PublishDate : i.LastUpdatedTime) > since).ToList(), page, pageSize);
            var output = new MemoryStream();
            using (var writer = XmlWriter.Create(output, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
            {
                feed.GetRss20Formatter().WriteTo(writer);
            }
            exchange.Bytes(200, "application/rss+xml", output.ToArray());
        }
    }
}
