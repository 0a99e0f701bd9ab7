/*
 * Describes one video for display. Most values arrive through write-only setters and are read back
 * through members such as Name, ViewCount, Length, PubDate and Image, which derive their results
 * from the stored fields. The internal guid is kept in ApplicationItemId, and VimeoId reads
 * ContentId. Image loading completes at once by handing the url straight back to the callback.
 */
using System;
using System.Collections.Generic;

using Foundation;

namespace Pelvedor
{
	class SollevanVideo : IVideo
	{
		string title;
		string playerUrl;
		string playListUrl;
		string thumbnail;
		string userName;
		string description;
		/// <summary>
		/// Starts as an empty list rather than null, so callers can add to it without creating one;
		/// its property setter is private.
		/// </summary>
		List<string> thumnailUrlCollection = new List<string>();
		string largeImgUri;
		string previewImageUrl;
		int views;
		int likes;
		int disLikes;
		int order;

		int nrOfVideos; // in playlist
		string uploadDate;

		TimeSpan? duration;
		DateTime? publishedAt;

		#region Setters
		
		/// <summary>
		/// No separate field: the guid is stored in ApplicationItemId, wrapped as a nullable value.
		/// </summary>
		public Guid InternalGuid
		{
			set {
				this.ApplicationItemId = value;
			}
		}

		public string Title
		{
			set { title = value; }
		}

		public string PlayerUrl
		{
			set { playerUrl = value; }
		}

		public string PlayListUrl
		{
			set { playListUrl = value; }
		}
		
		public string ThumbUri
		{
			set { thumbnail = value; }
		}
		
		public string UserName
		{
			set { userName = value; }
		}
		
		public string Description
		{
			set { description = value; }
		}
		
		#endregion
		
		/// <summary>
		/// List of thumbnails
		/// </summary>
		public List<string> ThumnbnailUrlCollection
		{
			get
			{
				return thumnailUrlCollection;
			}
			private set
			{
				thumnailUrlCollection = value;
			}
		}
		
		public DateTime PublishedAt
		{
			set { publishedAt = value; }
		}
		
		public int RatingPercentage
		{
			set { }
		}

		public string LargeImgUri {
			get {
				return largeImgUri;
			}
		}

		public int Views {
			set {
				views = value;
			}
		}

		public int Likes {
			set {
				likes = value;
			}
		}

		public int DisLikes {
			get {
				return disLikes;
			}
		}

		public int Order {
			set {
				order = value;
			}
		}

		public Guid? ApplicationItemId { get; set; }

		public int NrOfVideos {
			set {
				this.nrOfVideos = value;
			}
		}
		
		public string UploadDate {
			set {
				uploadDate = value;
			}
		}

		public string PreviewImageUrl {
			set {
				previewImageUrl = value;
			}
		}

		public TimeSpan? Duration {
			set {
				duration = value;
			}
		}

		#region Constructor
		
		public SollevanVideo ()
		{
		}
		
		public SollevanVideo(CMSListContent contentItem)
		{
		}
		
		#endregion

		/// <summary>
		/// The video's id at its service.
		/// </summary>
		public string ContentId { get; set; }

		public string Name { get { return title; } }

		public int ViewCount { get { return views; } }

		/// <summary>
		/// Whole minutes, truncated: a duration of 3 minutes 50 seconds gives 3, and no duration
		/// gives 0.
		/// </summary>
		public int Length { get { return duration.HasValue ? (int)duration.Value.TotalMinutes : 0; } }

		/// <summary>
		/// Created empty with the object and never replaced, since the property has no setter.
		/// </summary>
		public List<string> FlashVoters { get; } = new List<string>();

		public DateTime PubDate {
			get {
				DateTime date;
				// Prefers publishedAt. Otherwise uploadDate is parsed with the current culture;
				// TryParse fails on a null or unreadable string, and the result falls back to
				// DateTime.MinValue.
				return publishedAt ?? (DateTime.TryParse (uploadDate, out date) ? date : DateTime.MinValue);
			}
		}

		/// <summary>
		/// The preview image wins over the thumbnail; the result is null only when both are unset.
		/// </summary>
		public string Image { get { return previewImageUrl ?? thumbnail; } }

		/// <summary>
		/// The image is read from its url when shown, so it is ready at once.
		/// </summary>
		public void SetVideoImage (string url, Action<string> loaded)
		{
			loaded (url);
		}

		public void CancelGetVideoImage ()
		{
		}

		/// <summary>
		/// The service id also serves as this id.
		/// </summary>
		public string VimeoId { get { return ContentId; } }

		public bool IsSystemVideo { get { return false; } }
	}
}
