/*
 * Holds one video for the IVideo interface, filled either through write-only setters or from a CMS
 * list item. Most setters only store into private fields, and the values come back out through the
 * interface-facing getters such as ContentId, Name, ViewCount, PubDate and Image. The CMS
 * constructor copies fields by key. It reads the platform text to choose the thumbnail: the player
 * URL for YouTube, and the preview image for every other platform.
 */
using System;
using System.Collections.Generic;

namespace Pelvedor
{
	internal class AMVideo : IVideo
	{
		string internalGuid;
    /// <summary>
    /// Stored in "N" format, 32 hex digits with no hyphens. ContentId and VimeoId hand back exactly
    /// this string.
    /// </summary>
    public System.Guid InternalGuid { set { internalGuid = value.ToString("N"); } }

    string title;
		public string Title { set { title = value; } }

		string playerUrl;
		public string PlayerUrl { set { playerUrl = value; } }

		string playListUrl;
		public string PlayListUrl { set { playListUrl = value; } }

		string content;
		public string Content { set { content = value; } }

		string thumbUri;
		public string ThumbUri { set { thumbUri = value; } }

		string userName;
		public string UserName { set { userName = value; } }

		public string Description {
			set {
			}
		}

		List<string> thumbnailUrls;
    /// <summary>
    /// The CMS constructor puts exactly one URL into this list. The default constructor leaves it
    /// empty.
    /// </summary>
    public List<string> ThumnbnailUrlCollection { get; private set; }

    public System.Nullable<DateTime> PublishedAt { get; set; }

		int ratingPercentage;
    public int RatingPercentage { set { ratingPercentage = value; } }

		int views;
    public int Views { set { views = value; } }

		int likes;
    public int Likes { set { likes = value; } }

		int order;
    public int Order { set { order = value; } }

		int disLikes;
    public int DisLikes { get { return disLikes; } }

    public System.Nullable<System.Guid> ApplicationItemId { get; set; }

    public int NrOfVideos { get; set; }

		string _uploadData;
    public string UploadDate { set { _uploadData = value; } }

    public string PreviewImageUrl { get; set; }

    public string LargeImgUri {
			get {
        return string.Empty;
      }
    }

    public System.Nullable<System.TimeSpan> Duration { get; set; }

    public AMVideo ()
		{
			thumbnailUrls = new List<string> ();
      ThumnbnailUrlCollection = new List<string> ();
    }

    /// <summary>
    /// Any key that is missing or holds a non-string value becomes null through "as string". This
    /// does not throw.
    /// </summary>
    internal AMVideo (CMSListContent contentItem)
		{
      ThumnbnailUrlCollection = new List<string> ();

			InternalGuid = contentItem.ContentGuid;

			Title = contentItem ["Title"] as string;
			Content = contentItem ["Content"] as string;
			PlayerUrl = contentItem ["PlayerUrl"] as string;
			ThumbUri = contentItem ["Preview"] as string;
			UserName = "System";
			NrOfVideos = 0;
			PlayListUrl = "";
			PreviewImageUrl = contentItem ["Preview"] as string;
			UploadDate = contentItem ["UploadDate"] as string;

			// Matching is by case-insensitive substring, and the first test that matches wins. For
			// example, "ios-yt" becomes Apple, because "ios" is tested before "yt".
			VideoType? type;
			if (contentItem.contentPlatform.IndexOf ("ios", StringComparison.OrdinalIgnoreCase) > -1)
				type = VideoType.Apple;
			else if (contentItem.contentPlatform.IndexOf ("yt", StringComparison.OrdinalIgnoreCase) > -1)
				type = VideoType.Youtube;
			else if (contentItem.contentPlatform.IndexOf ("vimeo", StringComparison.OrdinalIgnoreCase) > -1)
				type = VideoType.Vimeo;
			else if (contentItem.contentPlatform.IndexOf ("cdn", StringComparison.OrdinalIgnoreCase) > -1)
				type = VideoType.CDN;
			else
				type = null;

			// Only YouTube takes its thumbnail from PlayerUrl. Apple, Vimeo, CDN and an unmatched
			// platform (null) all use Preview.
			switch (type) {
			case VideoType.Youtube:
				ThumnbnailUrlCollection.Add (contentItem ["PlayerUrl"] as string);
				break;
			default:
				ThumnbnailUrlCollection.Add (contentItem ["Preview"] as string);
				break;
			}

		}

		public bool IsSystemVideo { get { return false; } }

		public string ContentId { get { return internalGuid; } }

		public string Name { get { return title; } }

		public int ViewCount { get { return views; } }

		/// <summary>
		/// Counts whole minutes, cut toward zero. For example, 90 seconds gives 1 and 59 seconds
		/// gives 0. A missing Duration gives 0.
		/// </summary>
		public int Length { get { return Duration.HasValue ? (int)Duration.Value.TotalMinutes : 0; } }

		public List<string> FlashVoters { get; } = new List<string> ();

		public DateTime PubDate {
			get {
				DateTime date;
				// Parses the stored UploadDate text with the current culture. Text that is null or
				// cannot be parsed gives DateTime.MinValue.
				return DateTime.TryParse (_uploadData, out date) ? date : DateTime.MinValue;
			}
		}

		public string Image { get { return PreviewImageUrl; } }

		public void SetVideoImage (string url, Action<string> loaded)
		{
			// Does not load anything. It calls the callback at once, on the calling thread, with
			// the same URL it was given.
			loaded (url);
		}

		public void CancelGetVideoImage ()
		{
		}

		public string VimeoId { get { return ContentId; } }

		/// <summary>
		/// The application item that holds the video.
		/// </summary>
		internal ApplicationItem ApplicationItem { get; set; }
	}
}
