/*
 * Holds one UStream video as Newtonsoft.Json fills it and presents it through the app's IVideo
 * members. The id comes into the private field marked "id"; the other values arrive through the
 * public setters, which Json.NET matches by name. Derived members such as ContentId, Length and
 * PubDate are computed on each read.
 */
using System;
using System.Xml.Linq;
using Newtonsoft.Json;

namespace Pelvedor
{	 
	[Serializable]
	[System.Diagnostics.DebuggerDisplay ("UStream ({id}):{Title}")]
	class USVideo : IVideo
	{
		[JsonProperty ("id")]
		long id;
		string title;
		string playerUrl;
		string uploadDate;
		string previewImageUrl;
		string largeImgUri;
		string description;
		int views, likes, dislikes;

		internal USVideo ()
		{
		}

		internal USVideo (XElement xml)
		{
		}

		public string Title {
			get { return title; }
			set { title = value; }
		}

		public string PlayerUrl {
			get { return playerUrl; }
			set { playerUrl = value; }
		}

		public string UploadDate {
			get { return uploadDate; }
			set { uploadDate = value; }
		}

		public string PreviewImageUrl {
			get { return previewImageUrl; }
			set { previewImageUrl = value; }
		}

		public string LargeImgUri {
			get { return largeImgUri; }
			set { largeImgUri = value; }
		}

		public string Description {
			get { return description; }
			set { description = value; }
		}

		public TimeSpan? Duration { get; set; }

		public int Views {
			get { return views; }
			set { views = value; }
		}

		public int Likes {
			get { return likes; }
			set { likes = value; }
		}

		public int DisLikes {
			get { return dislikes; }
			set { dislikes = value; }
		}

		/// <summary>
		/// The video's (or channel's) id at UStream.
		/// </summary>
		public string ContentId {
			// Invariant culture keeps the digits free of culture formatting, so 1234567 is always
			// "1234567".
			get { return id.ToString (System.Globalization.CultureInfo.InvariantCulture); }
		}

		public string Name { get { return title; } }

		public int ViewCount { get { return views; } }

		/// <summary>
		/// Whole minutes, rounded down: 90 seconds gives 1, and no duration gives 0.
		/// </summary>
		public int Length { get { return Duration.HasValue ? (int)Duration.Value.TotalMinutes : 0; } }

		public System.Collections.Generic.List<string> FlashVoters { get; } = new System.Collections.Generic.List<string> ();

		public DateTime PubDate {
			get {
				DateTime date;
				// An upload date that does not parse gives DateTime.MinValue instead of throwing.
				return DateTime.TryParse (uploadDate, out date) ? date : DateTime.MinValue;
			}
		}

		public string Image { get { return previewImageUrl; } }

		/// <summary>
		/// The image is read from its url when shown, so it is ready at once.
		/// </summary>
		public void SetVideoImage (string url, Action<string> loaded)
		{
			// Calls back at once, on the caller's thread, with the same url.
			loaded (url);
		}

		public void CancelGetVideoImage ()
		{
		}

		public string VimeoId { get { return ContentId; } }

		public bool IsSystemVideo { get { return false; } }

		public Guid? ApplicationItemId { get; set; }
	}
}
