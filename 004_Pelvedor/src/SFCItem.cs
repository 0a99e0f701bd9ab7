using System.Runtime.Serialization;

namespace Pelvedor
{
	/// <summary>
	/// One entry of the social feed. It nests the actor, the body, the attachment and the first
	/// page of comments and likes.
	/// </summary>
	[DataContract(Name = "Item")]
	public class SFCItem
	{
		SFCActor _parent;
		string _Id;
		string _Type;
		SFCClientInfo _ClientInfo;
		string _Url;
		string _CreatedDate;
		SFCBody _Body;
		bool _IsEvent;
		string _ModifiedDate;
		string _PhotoUrl;
		bool _IsLikedByCurrentUser;
		SFCActor _Actor;
		SFCAttachment _Attachment;
		SFCComments _Comments;
		SFCLikes _Likes;

		[DataMember(Name = "parent")]
		public SFCActor Parent {
			set { _parent = value; }
		}

		[DataMember(Name = "id")]
		public string Id {
			set { _Id = value; }
		}

		[DataMember(Name = "type")]
		public string Type {
			set { _Type = value; }
		}

		[DataMember(Name = "clientInfo")]
		public SFCClientInfo ClientInfo {
			set { _ClientInfo = value; }
		}

		[DataMember(Name = "url")]
		public string Url {
			set { _Url = value; }
		}

		[DataMember(Name = "createdDate")]
		public string CreatedDate {
			get { return _CreatedDate; }
			set { _CreatedDate = value; }
		}

		[DataMember(Name = "body")]
		public SFCBody Body {
			get { return _Body; }
			set { _Body = value; }
		}

		/// <summary>
		/// The JSON key is "event", which differs from the property name; renaming the DataMember
		/// name would stop this flag from being filled.
		/// </summary>
		[DataMember(Name = "event")]
		public bool IsEvent {
			set { _IsEvent = value; }
		}

		[DataMember(Name = "modifiedDate")]
		public string ModifiedDate {
			set { _ModifiedDate = value; }
		}

		[DataMember(Name = "photoUrl")]
		public string PhotoUrl {
			set { _PhotoUrl = value; }
		}

		/// <summary>
		/// This stays false when the key is missing, because a bool field cannot hold null.
		/// </summary>
		[DataMember(Name = "isLikedByCurrentUser")]
		public bool IsLikedByCurrentUser {
			set { _IsLikedByCurrentUser = value; }
		}

		[DataMember(Name = "actor")]
		public SFCActor Actor {
			set { _Actor = value; }
		}

		/// <summary>
		/// The user who posted the item: its actor.
		/// </summary>
		public SFCActor CreatedBy {
			get { return _Actor; }
		}

		/// <summary>
		/// The layout the item's detail is shown with (set when the poster has no photo).
		/// </summary>
		internal string template { get; set; }

		/// <summary>
		/// When the item was placed: its creation date, null when it is no date.
		/// </summary>
		internal System.DateTime? PlacedAt {
			get {
				System.DateTime time;
				return System.DateTime.TryParse(_CreatedDate, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal, out time) ? time : null;
			}
		}

		/// <summary>
		/// The text of the post as its body gives it.
		/// </summary>
		internal string RawMessage {
			get { return _Body != null ? _Body.Text : null; }
		}

		[DataMember(Name = "attachment")]
		public SFCAttachment Attachment {
			set { _Attachment = value; }
		}

		/// <summary>
		/// Nested paging objects; they hold only the first page, and later pages come from their
		/// own next page URLs.
		/// </summary>
		[DataMember(Name = "comments")]
		public SFCComments Comments {
			set { _Comments = value; }
		}

		[DataMember(Name = "likes")]
		public SFCLikes Likes {
			set { _Likes = value; }
		}
	}
}
