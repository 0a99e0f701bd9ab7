/*
 * Data contracts for a calendar event listing read from JSON. The root object carries the
 * calendar's own fields, a token for the next page and the list of items. Each Item holds one
 * event, with its people as GCUser and its times as GCDateStart, GCDateEnd and GCDateOriginal.
 * Timestamps such as created and updated stay as strings and are not parsed here.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using Foundation;

namespace Pelvedor {
	/// <summary>
	/// Preserve with AllMembers stops the linker from stripping these properties, because
	/// deserialization reaches them only through reflection.
	/// </summary>
	[Serializable]
	[DataContract (Name = "item")]
	[Preserve( AllMembers = true )]
	public class Item
	{
		#region Properties

		public string kind { get; set; }

		[DataMember]
		public string etag { get; set; }

		[DataMember]
		public string id { get; set; }

		[DataMember]
		public string status { get; set; }

		[DataMember]
		public string htmlLink { get; set; }

		[DataMember]
		public string created { get; set; }

		[DataMember]
		public string updated { get; set; }

		[DataMember]
		public string summary { get; set; }

		[DataMember]
		public string description { get; set; }

		[DataMember]
		public string location { get; set; }

		[DataMember]
		public string colorId { get; set; }

		[DataMember]
		public GCUser creator { get; set; }

		[DataMember]
		public GCUser organizer { get; set; }

		[DataMember]
		public GCDateStart start { get; set; }

		[DataMember]
		public GCDateEnd end { get; set; }

		[DataMember]
		public string transparency { get; set; }

		[DataMember]
		public string iCalUID { get; set; }

		[DataMember]
		public int sequence { get; set; }

		[DataMember]
		public string recurringEventId { get; set; }

		[DataMember]
		public GCDateOriginal originalStartTime { get; set; }

		#endregion
	}

	
	[Serializable]
	[DataContract (Name = "RootObject")]
	[Preserve( AllMembers = true )]
	public class GoogleCalendarRootObject
	{
		#region Properties

		[DataMember]
		public string kind { get; set; }

		[DataMember]
		public string etag { get; set; }

		[DataMember]
		public string summary { get; set; }

		[DataMember]
		public string description { get; set; }

		[DataMember]
		public string updated { get; set; }

		[DataMember]
		public string timeZone { get; set; }

		[DataMember]
		public string accessRole { get; set; }

		/// <summary>
		/// Holds the token for a further page of items when there is one.
		/// </summary>
		[DataMember]
		public string nextPageToken { get; set; }

		[DataMember]
		public List<Item> items { get; set; }

		#endregion
	}
}
