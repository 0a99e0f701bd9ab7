using Foundation;

namespace Pelvedor
{
    /// <summary>
    /// The elements every RSS item has, read by XmlSerializer; kinds of items derive from it.
    /// </summary>
    [System.Serializable]
    [Preserve(AllMembers = true)]
    public class BaseRssItem
    {
        [System.Xml.Serialization.XmlElementAttribute("link")]
        public string Link { get; set; }

        /// <summary>
        /// The publication date as the feed writes it (RFC 822 text).
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("pubDate")]
        public string PubDate { get; set; }
    }
}
