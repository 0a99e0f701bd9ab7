/*
 * Holds serializable data shapes for media feeds. One is an RSS item with enclosure and iTunes
 * extensions, which turns the raw values the XML serializer fills in into artwork and stream URLs,
 * a duration in seconds and an ISO creation timestamp. The other is a set of data-contract classes
 * that mirror a Vimeo user record, keyed by their lowercase property names. Most properties have
 * public setters and private getters, so values come in through deserialization, and outside code
 * sees MediaRssItem's derived properties and RssEnclosure.URL rather than the raw fields.
 */
using System;
using System.Linq;
using System.Net.Http;
using Foundation;
using UIKit;

namespace Pelvedor
{
    /// <summary>
    /// Preserve keeps the Xamarin linker from stripping members that the serializer reaches through
    /// reflection, since no ordinary code calls their setters.
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlRootAttribute("item", IsNullable = false)]
    [Preserve(AllMembers = true)]
    public class MediaRssItem : BaseRssItem
    {

        /// <summary>
        /// Filled from the item's enclosure element. StreamUrl prefers its url attribute over the
        /// item link.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("enclosure")]
        public RssEnclosure Enclosure { set; private get; }

        /// <summary>
        /// Matches the image element only in the iTunes podcast namespace. A plain image element
        /// without that namespace is not bound here.
        /// </summary>
        [System.Xml.Serialization.XmlElement("image" , Namespace = "http://www.itunes.com/dtds/podcast-1.0.dtd")]
        public NestedHref ItunesImage { set; private get; }

        /// <summary>
        /// A missing image element and a null or empty href both give null, so callers check only
        /// for null and never get an empty string.
        /// </summary>
        public string ArtworkUrl
        {
            get
            {
                if (ItunesImage != null && !string.IsNullOrEmpty(ItunesImage.Href))
                    return ItunesImage.Href;

                return null;
            }
        }

        /// <summary>
        /// Falls back in order: enclosure url, then the Link inherited from BaseRssItem, then null.
        /// An enclosure url that is empty but not null is returned as "" without trying Link.
        /// </summary>
        public string StreamUrl {
            get
            {
                if (Enclosure != null && Enclosure.URL != null)
                    return Enclosure.URL;

                if (Link != null)
                    return Link;
                return null;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("artist")]
        public string Artist { private get; set; }

        /// <summary>
        /// Gives the iTunes duration in seconds, or 0 when it is absent. Malformed values throw
        /// instead of returning a default.
        /// </summary>
        public int Duration
        {
            get
            {
               // A missing or blank value becomes "0". Inner spaces are removed too, so "1 : 30"
               // becomes "1:30" before parsing.
               var duration = string.IsNullOrEmpty(ItunesDuration) ? "0" : ItunesDuration.Trim().Replace(" ", string.Empty);
                // Only letters are dropped; digits, colons, dots and signs stay. So "45 min"
                // becomes "45", and "1h30m" becomes "130", which is then read as 130 seconds.
                var trimmed = new string(duration.ToCharArray().Where(c => !Char.IsLetter(c)).ToArray());

                // A value made only of letters, such as "unknown", is empty after stripping and
                // yields 0.
                if (string.IsNullOrEmpty(trimmed))
                    return int.Parse("0");
                
                // Colon forms go through TimeSpan.Parse, so "1:02:03" gives 3723 seconds; a
                // two-part value like "45:30" is read as minutes and seconds, giving 2730.
                if (trimmed.Contains(":"))
                {
                    var parts = trimmed.Split(':');
                    // The minutes part is not capped, so "90:15" gives 90 * 60 + 15 = 5415. The
                    // seconds part goes through TimeSpan, so a value above 59 there makes
                    // TimeSpan.Parse throw.
                    if (parts.Length == 2)
                        return int.Parse(parts[0]) * 60 + (int)TimeSpan.Parse("0:0:" + parts[1]).TotalSeconds;
                    // Three or more parts go to TimeSpan as a whole. The cast truncates any
                    // fractional seconds in TotalSeconds.
                    return (int)TimeSpan.Parse(trimmed).TotalSeconds;
                }

                // A bare number counts as seconds. Anything int.Parse cannot read, such as "12.5",
                // throws FormatException.
                return int.Parse(trimmed); 
            }
        }

        /// <summary>
        /// Raw text of the iTunes duration element. It is read only by Duration.
        /// </summary>
        [System.Xml.Serialization.XmlElement("duration", Namespace = "http://www.itunes.com/dtds/podcast-1.0.dtd")]
        public string ItunesDuration { private get; set; }

        public string CreatedAt
        {
            // Parses PubDate with the current culture and formats it with the round-trip "o"
            // pattern, e.g. "2024-01-05T10:00:00.0000000". A null PubDate gives DateTime.MinValue,
            // and unparseable text throws FormatException.
            get { return Convert.ToDateTime (PubDate).ToString ("o"); }
        }
    }

    /// <summary>
    /// Binds the url, length and type attributes of an enclosure element.
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlRootAttribute("enclosure", IsNullable = true)]
    [Preserve(AllMembers = true)]
    public class RssEnclosure
    {

        /// <summary>
        /// This is the only enclosure member with a public getter, because MediaRssItem.StreamUrl
        /// reads it.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("url")]
        public string URL { set; get; }

        [System.Xml.Serialization.XmlAttributeAttribute("length")]
        public string Length { set; private get; }

        [System.Xml.Serialization.XmlAttributeAttribute("type")]
        public string Type { set; private get; }
    }

    /// <summary>
    /// Internal subtype of DWTrack that adds nothing beyond an explicit parameterless constructor.
    /// </summary>
    internal class RadioStation : DWTrack
    {
        public RadioStation ()
        {
        }
    }

    /// <summary>
    /// Each Vimeo class below is a data contract whose member keys are the property names as
    /// written, so the lowercase spellings must match the incoming keys exactly.
    /// </summary>
    [System.Runtime.Serialization.DataContract()]
    [Preserve(AllMembers = true)]
    [System.Reflection.Obfuscation (Exclude = true)]
    public class VimeoPaging
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string next { private get; set; }

        /// <summary>
        /// Typed as object, so a null or differently shaped previous-page value does not need its
        /// own class.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public object previous { private get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string first { private get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string last { private get; set; }
    }

    /// <summary>
    /// Privacy settings of a record, kept as raw strings and flags.
    /// </summary>
    [System.Runtime.Serialization.DataContract()]
    [Preserve(AllMembers = true)]
    [System.Reflection.Obfuscation (Exclude = true)]
    public class VimeoPrivacy
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string view { private get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string embed { private get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool download { private get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool add { private get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string comments { private get; set; }
    }

    /// <summary>
    /// One picture rendition. width and height default to 0 when absent.
    /// </summary>
    [System.Runtime.Serialization.DataContract()]
    [Preserve(AllMembers = true)]
    [System.Reflection.Obfuscation (Exclude = true)]
    public class VimeoSize
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int width { private get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int height { private get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string link { private get; set; }
    }

    /// <summary>
    /// sizes holds the renditions of one picture set, parsed as VimeoSize entries.
    /// </summary>
    [System.Runtime.Serialization.DataContract()]
    [Preserve(AllMembers = true)]
    [System.Reflection.Obfuscation (Exclude = true)]
    public class VimeoPictures
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string uri { private get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool active { private get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<VimeoSize> sizes { private get; set; }
    }

    /// <summary>
    /// Nullable so a missing or null play count stays null instead of turning into 0.
    /// </summary>
    [System.Runtime.Serialization.DataContract()]
    [Preserve(AllMembers = true)]
    [System.Reflection.Obfuscation (Exclude = true)]
    public class VimeoStats
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> plays { private get; set; }
    }

    /// <summary>
    /// Each related collection of the user shares the VimeoConnectionObject shape, so adding one
    /// means adding another property of that type.
    /// </summary>
    [System.Runtime.Serialization.DataContract()]
    [Preserve(AllMembers = true)]
    [System.Reflection.Obfuscation (Exclude = true)]
    public class VimeoConnections
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public VimeoConnectionObject comments { private get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public VimeoConnectionObject credits { private get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public VimeoConnectionObject likes { private get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public VimeoConnectionObject pictures { private get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public VimeoConnectionObject texttracks { private get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public VimeoConnectionObject activities { private get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public VimeoConnectionObject albums { private get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public VimeoConnectionObject channels { private get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public VimeoConnectionObject feed { private get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public VimeoConnectionObject followers { private get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public VimeoConnectionObject following { private get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public VimeoConnectionObject groups { private get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public VimeoConnectionObject portfolios { private get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public VimeoConnectionObject videos { private get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public VimeoConnectionObject shared { private get; set; }
    }

    /// <summary>
    /// Per-user interaction states, each shaped as VimeoInteractionInfo.
    /// </summary>
    [System.Runtime.Serialization.DataContract()]
    [Preserve(AllMembers = true)]
    [System.Reflection.Obfuscation (Exclude = true)]
    public class VimeoInteractions
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public VimeoInteractionInfo watchlater { private get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public VimeoInteractionInfo like { private get; set; }
    }

    /// <summary>
    /// Groups connections and interactions as they are nested under the record's metadata.
    /// </summary>
    [System.Runtime.Serialization.DataContract()]
    [Preserve(AllMembers = true)]
    [System.Reflection.Obfuscation (Exclude = true)]
    public class VimeoMetadata
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public VimeoConnections connections { private get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public VimeoInteractions interactions { private get; set; }
    }

    [System.Runtime.Serialization.DataContract()]
    [Preserve(AllMembers = true)]
    [System.Reflection.Obfuscation (Exclude = true)]
    public class VimeoConnectionObject
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string uri { private get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<string> options { private get; set; }

        /// <summary>
        /// Nullable for the same reason as plays: an absent count is kept apart from zero.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> total { private get; set; }
    }

    [System.Runtime.Serialization.DataContract()]
    [Preserve(AllMembers = true)]
    [System.Reflection.Obfuscation (Exclude = true)]
    public class VimeoInteractionInfo
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool added { private get; set; }

        /// <summary>
        /// Typed as object because the time may be null when added is false.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public object added_time { private get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string uri { private get; set; }
    }

    /// <summary>
    /// Root of the Vimeo user graph. pictures and metadata lead to the nested classes above, and
    /// created_time stays an unparsed string.
    /// </summary>
    [System.Runtime.Serialization.DataContract()]
    [Preserve(AllMembers = true)]
    [System.Reflection.Obfuscation (Exclude = true)]
    public class VimeoUser
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string uri { private get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string name { private get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string link { private get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string location { private get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public object bio { private get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string created_time { private get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string account { private get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public VimeoPictures pictures { private get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<object> websites { private get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public VimeoMetadata metadata { private get; set; }
    }
}
