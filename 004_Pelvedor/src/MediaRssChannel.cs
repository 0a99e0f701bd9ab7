using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml;
using System.Xml.Linq;

namespace Pelvedor
{
	/// <summary>
	/// The channel of a media RSS feed (an album): its text, date, copyright holder, image and its
	/// items as tracks. Names follow the feed's elements.
	/// </summary>
	internal class MediaRssChannel
	{
		static readonly XNamespace itunes = "http://www.itunes.com/dtds/podcast-1.0.dtd";

		internal List<DWTrack> items = new List<DWTrack>();

		internal string description;

		internal DateTime? pubDate;

		internal string copyright;

		/// <summary>
		/// The channel's image (itunes:image href).
		/// </summary>
		internal NestedHref icon = new NestedHref();

		/// <summary>
		/// Reads the feed at the address; a relative address is one of the portal's
		/// (LaunchHelper.PortalUrl). A feed that is not RSS throws.
		/// </summary>
		internal static MediaRssChannel Load(string address)
		{
			var url = new Uri(new Uri(LaunchHelper.PortalUrl), address);
			string xml;
			using (var client = new WebClient { Encoding = System.Text.Encoding.UTF8 })
				xml = client.DownloadString(url);
			return Parse(XDocument.Parse(xml));
		}

		static MediaRssChannel Parse(XDocument feed)
		{
			var element = feed.Root == null ? null : feed.Root.Element("channel");
			if (element == null)
				throw new XmlException("The feed has no RSS channel.");

			var channel = new MediaRssChannel
			{
				description = (string)element.Element("description"),
				pubDate = ParseDate((string)element.Element("pubDate")),
				copyright = (string)element.Element("copyright"),
			};
			var image = element.Element(itunes + "image");
			channel.icon.Href = image == null ? null : (string)image.Attribute("href");

			// The duration and the stream are read as the app reads any media RSS item.
			foreach (var item in element.Elements("item"))
			{
				var enclosure = item.Element("enclosure");
				var media = new MediaRssItem
				{
					Link = (string)item.Element("link"),
					Enclosure = enclosure == null ? null : new RssEnclosure { URL = (string)enclosure.Attribute("url") },
					ItunesDuration = (string)item.Element(itunes + "duration"),
				};
				channel.items.Add(new DWTrack
				{
					Id = (string)item.Element("guid") ?? media.StreamUrl,
					Name = (string)item.Element("title"),
					description = (string)item.Element("description"),
					Duration = media.Duration,
					OverrideURL = media.StreamUrl,
					SectionHeader = (string)item.Element("category"),
				});
			}
			return channel;
		}

		static DateTime? ParseDate(string text)
		{
			DateTimeOffset date;
			if (text != null && DateTimeOffset.TryParse(text.Replace("GMT", "+00:00"), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out date))
				return date.UtcDateTime;
			return null;
		}
	}
}
