/*
 * Holds one wall post and derives what a row shows: the text to display, the picture to load, how
 * to render the post, and formatted counts and time. Several members read switches from the shared
 * CachedData.CMS, so it must be set before they are read, as RootObject<T>.data does when a
 * non-empty page arrives.
 */
using System;
using System.Runtime.Serialization;
using Pelvedor.DataModel;
using Foundation;
using UIKit;

namespace FacebookModel
{
	// https://developers.facebook.com/docs/graph-api/reference/v2.2/post
	[Preserve (AllMembers=true), System.Reflection.Obfuscation (Exclude = true)]
	[DataContract]
	internal class WallMessage
	{
		string _id;
		string _message;
		string _story;
		string _picture;
		string _object_id;
		string _link;
		string _name;
		string _caption;
		string _status_type;
		string _type;
		string _createdTime;
		SummaryObj _likes;
		SummaryObj _comments;
		string cachedMessage;

		/// <summary>
		/// Gives false when the CMS paging number is zero or below.
		/// </summary>
		public bool ShouldShowPost
		{
			get {
				return (CachedData.CMS.pagingnumber>0);
			}
		}

		[DataMember]
		public string id {
			get { return _id; }
			set {
				_id = value;
			}
		}

		[DataMember]
		public string message {
			get { return _message; }
			set {
				_message = value;
			}
		}

		[DataMember]
		public string story {
			get { return _story; }
			set {
				_story = value;
			}
		}

		[DataMember]
		public string picture {
			get { return _picture; }
			set {
				_picture = value;
			}
		}

		[DataMember]
		public string object_id {
			set {
				_object_id = value;
			}
		}
		/// <summary>
		/// Built from the post id on every read, so it follows any later change to id.
		/// </summary>
		public string source
		{
			// not mapped
			get
			{
				return String.Format("https://www.facebook.com/{0}",_id);
			}
		}

		[DataMember]
		public string link
		{
			get { return _link; }
			set {
				_link = value;
			}
		}

		[DataMember]
		public string name {
			get { return _name; }
			set {
				_name = value;
			}
		}

		[DataMember]
		public string caption {
			set {
				_caption = value;
			}
		}

		[DataMember]
		public string status_type {
			set {
				_status_type = value;
			}
		}

		[DataMember]
		public string type {
			set {
				_type = value;
			}
		}
		[DataMember]
		public string created_time {
			get { return _createdTime; }
			set {
				_createdTime = value;
			}
		}
		[DataMember]
		public SummaryObj likes {
			set {
				_likes = value;
			}
		}

		[DataMember]
		public SummaryObj comments
		{
			set {
				_comments = value;
			}
		}

		public int LikeCount {
			get {
				if (_likes == null || _likes.summary == null) {
					return 0;
				}
				return _likes.summary.total_count;
			}
		}

		public int CommentCount
		{
			get {
				if (_comments == null || _comments.summary == null) {
					return 0;
				}
				return _comments.summary.total_count;
			}
		}

		/// <summary>
		/// Utility.ClassifyConvert picks a text key and gives back the count to show, and that
		/// key's localized text is then filled with the count.
		/// </summary>
		public string LikeCountString
		{
			get {
				string classification;
				int count;
				classification = Utility.ClassifyConvert(LikeCount,out count);

				return classification.localize(count.ToString());
			}
		}

		public string CommentCountString
		{
			get {
				string classification;
				int count;
				classification = Utility.ClassifyConvert(CommentCount,out count);

				return classification.localize(count.ToString());
			}
		}

		/// <summary>
		/// Returns the first non-null of message, story, caption, status_type and type, else an
		/// empty string; a post with no message but a story shows the story. The result is cached
		/// on first read, so setting these fields afterwards no longer changes it.
		/// </summary>
		public string Message {
			get {
				if (cachedMessage!=null) {
					return cachedMessage;
				}
				if (_message!=null) {
					cachedMessage = _message;
					return cachedMessage;
				}
				if (_story!=null) {
					cachedMessage = _story;
					return cachedMessage;
				}
				if (_caption!=null) {
					cachedMessage = _caption;
					return cachedMessage;
				}
				if (_status_type!=null) {
					cachedMessage = _status_type;
					return cachedMessage;
				}
				if (_type!=null) {
					cachedMessage = _type;
					return cachedMessage;
				}
				cachedMessage = "";
				return cachedMessage;
			}
		}
		/// <summary>
		/// With BigPicture on, the picture is named by the shared object's id; otherwise by the
		/// post's own id.
		/// </summary>
		public string PictureName
		{
			get
			{
				if (BigPicture) {
					return _object_id;
				} else {
					return _id;
				}
			}
		}
		/// <summary>
		/// Only a big-picture post without an object id reports no picture; every other post
		/// reports one.
		/// </summary>
		public bool HasPicture
		{
			get
			{
				if (BigPicture)
				{
					return _object_id!=null;
				}
				return true;
			}
		}
		/// <summary>
		/// CanComment and CanLike are true only when their CMS flag, postcomment or postlike,
		/// equals 2; any other value gives false.
		/// </summary>
		public bool CanComment {
			get {
				return CachedData.CMS.postcomment==2 ? true : false;
			}
		}
		public bool CanLike {
			get {
				return CachedData.CMS.postlike==2 ? true : false;
			}
		}

		/// <summary>
		/// True only when the CMS postphoto flag equals 2, which switches PictureName and
		/// HasPicture over to the object id.
		/// </summary>
		public bool BigPicture
		{
			get
			{
				return CachedData.CMS.postphoto==2 ? true : false;
			}
		}

		string _description;

		[DataMember]
		public string description {
			get { return _description; }
			set {
				_description = value;
			}
		}

		/// <summary>
		/// A video post's own name and description; null for other posts.
		/// </summary>
		public string video_buildin_name {
			get { return _type == "video" ? _name : null; }
		}

		public string video_buildin_description {
			get { return _type == "video" ? _description : null; }
		}

		/// <summary>
		/// How a row shows the post: a video of YouTube plays in the app's player ("youtube"), a
		/// post with nothing to show opens on Facebook ("facebook_redirect"), else the post's type.
		/// </summary>
		public string RenderType {
			get {
				// The YouTube test runs before the empty-post test, so a YouTube video with no
				// text still plays in the app rather than redirecting. The link match ignores
				// case, so "YouTube.com" counts too.
				if (_type == "video" && _link != null && _link.IndexOf ("youtube.com", StringComparison.OrdinalIgnoreCase) != -1) {
					return "youtube";
				}
				if (_message == null && _story == null && _picture == null && _name == null) {
					return "facebook_redirect";
				}
				return _type;
			}
		}

		/// <summary>
		/// The address of what the post shares (the video's page for a video).
		/// </summary>
		public string object_link {
			get { return _link; }
		}

		public string LikesCountFormattedString {
			get { return LikeCountString; }
		}

		public string CommentsCountFormattedString {
			get { return CommentCountString; }
		}

		/// <summary>
		/// The post's time as the user reads it, e.g. "03-11-2026 10:00"; the Graph's own text when
		/// it is no time.
		/// </summary>
		public string CreatedTimeFormatted {
			get {
				DateTime time;
				// The time is parsed with the invariant culture and moved to UTC, so 10:00 with a
				// +01:00 offset shows as 09:00.
				if (DateTime.TryParse (_createdTime, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal, out time)) {
					return time.ToString ("dd-MM-yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture);
				}
				// Text that does not parse, and a null time, come back unchanged.
				return _createdTime;
			}
		}
	}
}
