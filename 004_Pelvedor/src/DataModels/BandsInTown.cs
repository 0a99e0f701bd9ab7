/*
 * Data shapes for an events response whose XML root is lfm, and for a BandsInTownArtist record.
 * XmlSerializer maps the lfm root to LastFMResult, its events element to LastFMEventsData, and
 * each event element to LastFMEventData. Each event holds its venue, the venue's location with a
 * geo point, its images and its artists. Every value stays text: no date, number or coordinate is
 * parsed here. Preserve(AllMembers) keeps these members from being removed by the Xamarin linker,
 * which matters because the serializers find them through reflection.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;
using Foundation;

namespace Pelvedor.DataModels
{
    [Serializable]
    [XmlRoot("lfm", IsNullable = false)]
    [Preserve(AllMembers = true)]
    public class LastFMResult
    {

        /// <summary>
        /// With no XML attribute, XmlSerializer reads this from a child element named Title,
        /// matched case-sensitively.
        /// </summary>
        public string Title { set; get; }

        [XmlAttribute("status")]
        public string Status { set; get; }

        /// <summary>
        /// The single events element under lfm; when it is absent this stays null, so code reading
        /// Events has to check it first.
        /// </summary>
        [XmlElement("events")]
        public LastFMEventsData ResultWrapper { set; get; }
    }

    [Serializable]
    [XmlRoot("events", IsNullable = false)]
    [Preserve(AllMembers = true)]
    public class LastFMEventsData
    {
        [XmlAttribute("artist")]
        public string ArtistName { set; get; }

        [XmlElement("event")]
        public List<LastFMEventData> Events { set; get; }
    }

    [Serializable]
    [XmlRoot("event", IsNullable = false)]
    [Preserve(AllMembers = true)]
    public class LastFMEventData
    {
        [XmlElement("id")]
        public string Id { set; get; }

        [XmlElement("title")]
        public string Title { set; get; }

        [XmlElement("startDate")]
        public string StartDate { set; get; }

        /// <summary>
        /// Both artist and headliner children of the artists element land in this one list in
        /// document order, so a headliner cannot be told apart from the other artists here.
        /// </summary>
        [XmlArray("artists")]
        [XmlArrayItem("artist")]
        [XmlArrayItem("headliner")]
        public List<string> Artists { set; get; }

        [XmlElement("venue")]
        public LastFMArtistVenue Venue { set; get; }

        [XmlElement("description")]
        public string Description { set; get; }

        /// <summary>
        /// Each image element becomes a LastFMImages item, reading its size attribute and its
        /// text as Url.
        /// </summary>
        [XmlElement("image")]
        public List<LastFMImages> Images { set; get; }

        /// <summary>
        /// The tag element directly under event; tags listed inside the tags wrapper go to Tags
        /// instead.
        /// </summary>
        [XmlElement("tag")]
        public string EventTag { set; get; }

        [XmlElement("url")]
        public string Url { set; get; }

        [XmlElement("website")]
        public string Website { set; get; }

        [XmlElement("tickets")]
        public string Tickets { set; get; }

        [XmlArray("tags")]
        [XmlArrayItem("tag")]
        public List<string> Tags { set; get; }
    }

    [Serializable]
    [XmlRoot("venue", IsNullable = false)]
    [Preserve(AllMembers = true)]
    public class LastFMArtistVenue
    {
        [XmlElement("id")]
        public string Id { set; get; }

        [XmlElement("name")]
        public string VenueName { set; get; }

        [XmlElement("location")]
        public LastFMVenueLocation Location { set; get; }

        [XmlElement("url")]
        public string Url { set; get; }

        [XmlElement("website")]
        public string Website { set; get; }

        [XmlElement("phonenumber")]
        public string PhoneNumber { set; get; }
    }

    /// <summary>
    /// XmlRoot only applies when this type is deserialized as a document root; nested under a venue
    /// it is read from the location element.
    /// </summary>
    [Serializable]
    [XmlRoot("venue", IsNullable = false)]
    [Preserve(AllMembers = true)]
    public class LastFMVenueLocation
    {
        [XmlElement("city")]
        public string City { set; get; }

        [XmlElement("country")]
        public string Country { set; get; }

        [XmlElement("street")]
        public string Street { set; get; }

        [XmlElement("postalcode")]
        public string PostalCode { set; get; }

        /// <summary>
        /// The point element must be in the W3C geo namespace; a point element outside that
        /// namespace is not read, and GeoLocation stays null.
        /// </summary>
        [XmlElement(ElementName = "point", Namespace = "http://www.w3.org/2003/01/geo/wgs84_pos#")]
        public GeoInfo GeoLocation { set; get; }
    }

    [Serializable]
    public class GeoInfo
    {

        /// <summary>
        /// Latitude and longitude stay text as written, for example "52.37"; nothing here converts
        /// them to numbers.
        /// </summary>
        [XmlElement(ElementName = "lat", Namespace = "http://www.w3.org/2003/01/geo/wgs84_pos#")]

        public string Lattitude { set; get; }

        [XmlElement(ElementName = "long", Namespace = "http://www.w3.org/2003/01/geo/wgs84_pos#")]
        public string Longitude { set; get; }
    }

    [Serializable]
    [XmlRoot("image", IsNullable = false)]
    [Preserve(AllMembers = true)]
    public class LastFMImages
    {
        [XmlText]
        public string Url { set; get; }

        [XmlAttribute("size")]
        public string Size { set; get; }
    }

    /// <summary>
    /// DataContract names map the serialized keys image_url, name, mbid, facebook_tour_dates_url
    /// and thumb_url onto members of the same names, and DataMember lets the data contract
    /// serializers fill these internal members.
    /// </summary>
    [Serializable]
    [DataContract(Name = "Artist")]
    class BandsInTownArtist
    {
        [DataMember(Name = "image_url")]
        internal string image_url { set; get; }

        [DataMember(Name = "name")]
        internal string name { set; get; }

        [DataMember(Name = "mbid")]
        internal string mbid { set; get; }

        [DataMember(Name = "facebook_tour_dates_url")]
        internal string facebook_tour_dates_url { set; get; }

        [DataMember(Name = "thumb_url")]
        internal string thumb_url { set; get; }
    }
}
