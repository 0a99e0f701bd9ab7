/*
 * Data contracts for one event record read from serialized text, probably JSON given the
 * snake_case member names. BandsInTownRootObject holds the event's times, titles, ticket and
 * sharing links, and a list of BandsInTownArtist entries. It also holds one nested
 * BandsInTownVenue for the place. Each DataMember name must match the incoming key exactly, or
 * that member stays null after reading. Every value is kept as raw text (or object), so callers do
 * any date or number parsing themselves.
 */
#pragma warning disable 1591

namespace Pelvedor.DataModels
{
	using System;
	using System.Runtime.Serialization;
	using System.Collections.Generic;
	
	
	/// <summary>
	/// The contract name "Venue" is what the serializer uses for this type, independent of the C#
	/// class name.
	/// </summary>
	[Serializable()]
	[DataContract(Name="Venue")]
	internal class BandsInTownVenue
	{
		
		private string cityField;
		
		private string nameField;
		
		/// <summary>
		/// Latitude and longitude stay strings, so a value like "52.37" reaches callers unparsed
		/// and no number format is enforced here.
		/// </summary>
		private string latitudeField;
		
		private string regionField;
		
		private string countryField;
		
		private string longitudeField;
		
		/// <summary>
		/// The serializer does not need this constructor, because data contract deserialization
		/// creates objects without running constructors; fields start out null.
		/// </summary>
		public BandsInTownVenue()
		{
		}
		/// <summary>
		/// DataMember works on internal properties too, so these members are read and written even
		/// though they are not public.
		/// </summary>
		[DataMember(Name= "city" )]
		internal string city
		{
			get { return this.cityField; }
			set { this.cityField = value; }
		}

		[DataMember(Name= "name" )]
		internal string name
		{
			get { return this.nameField; }
			set { this.nameField = value; }
		}

		[DataMember(Name= "latitude" )]
		internal string latitude
		{
			get { return this.latitudeField; }
			set { this.latitudeField = value; }
		}

		[DataMember(Name= "region" )]
		internal string region
		{
			get { return this.regionField; }
			set { this.regionField = value; }
		}

		[DataMember(Name= "country" )]
		internal string country
		{
			get { return this.countryField; }
			set { this.countryField = value; }
		}

		[DataMember(Name= "longitude" )]
		internal string longitude
		{
			get { return this.longitudeField; }
			set { this.longitudeField = value; }
		}
	}
	
	/// <summary>
	/// The top-level record for one event; a serialized array of events maps onto a list of these.
	/// </summary>
	[Serializable()]
	[DataContract(Name="RootObject")]
	internal class BandsInTownRootObject
	{
		
		/// <summary>
		/// Null when the input has no "artists" key; an empty array yields an empty list instead.
		/// </summary>
		private System.Collections.Generic.List<BandsInTownArtist> artistsField;
		
		private string formatted_datetimeField;
		
		private string ticket_typeField;
		
		private string formatted_locationField;
		
		private string titleField;
		
		private string nameField;
		
		private string facebook_share_urlField;
		
		private string ticket_statusField;
		
		private string idField;
		
		/// <summary>
		/// Typed as object so any kind of value, including null, can be accepted under
		/// "description" without failing the read.
		/// </summary>
		private object descriptionField;
		
		/// <summary>
		/// Filled from the nested object under "venue" through the BandsInTownVenue contract.
		/// </summary>
		private BandsInTownVenue venueField;
		
		private string facebook_rsvp_urlField;
		
		private string on_sale_datetimeField;
		
		/// <summary>
		/// Kept as given by the source; comparing these as strings orders them correctly only if
		/// every value shares one fixed-width format.
		/// </summary>
		private string datetimeField;
		
		private string ticket_urlField;
		
		internal BandsInTownRootObject()
		{
		}
		[DataMember(Name= "artists" )]
		internal System.Collections.Generic.List<BandsInTownArtist> artists
		{
			get { return this.artistsField; }
			set { this.artistsField = value; }
		}

		[DataMember(Name= "formatted_datetime" )]
		internal string formatted_datetime
		{
			get { return this.formatted_datetimeField; }
			set { this.formatted_datetimeField = value; }
		}

		[DataMember(Name= "ticket_type" )]
		internal string ticket_type
		{
			get { return this.ticket_typeField; }
			set { this.ticket_typeField = value; }
		}

		[DataMember(Name= "formatted_location" )]
		internal string formatted_location
		{
			get { return this.formatted_locationField; }
			set { this.formatted_locationField = value; }
		}

		[DataMember(Name= "title" )]
		internal string title
		{
			get { return this.titleField; }
			set { this.titleField = value; }
		}

		[DataMember(Name= "name" )]
		internal string name
		{
			get { return this.nameField; }
			set { this.nameField = value; }
		}

		[DataMember(Name= "facebook_share_url" )]
		internal string facebook_share_url
		{
			get { return this.facebook_share_urlField; }
			set { this.facebook_share_urlField = value; }
		}

		[DataMember(Name= "ticket_status" )]
		internal string ticket_status
		{
			get { return this.ticket_statusField; }
			set { this.ticket_statusField = value; }
		}

		[DataMember(Name= "id" )]
		internal string id
		{
			get { return this.idField; }
			set { this.idField = value; }
		}

		[DataMember(Name= "description" )]
		internal object description
		{
			get { return this.descriptionField; }
			set { this.descriptionField = value; }
		}

		[DataMember(Name= "venue" )]
		internal BandsInTownVenue venue
		{
			get { return this.venueField; }
			set { this.venueField = value; }
		}

		[DataMember(Name= "facebook_rsvp_url" )]
		internal string facebook_rsvp_url
		{
			get { return this.facebook_rsvp_urlField; }
			set { this.facebook_rsvp_urlField = value; }
		}

		[DataMember(Name= "on_sale_datetime" )]
		internal string on_sale_datetime
		{
			get { return this.on_sale_datetimeField; }
			set { this.on_sale_datetimeField = value; }
		}

		[DataMember(Name= "datetime" )]
		internal string datetime
		{
			get { return this.datetimeField; }
			set { this.datetimeField = value; }
		}

		[DataMember(Name= "ticket_url" )]
		internal string ticket_url
		{
			get { return this.ticket_urlField; }
			set { this.ticket_urlField = value; }
		}
	}
}

#pragma warning restore 1591
