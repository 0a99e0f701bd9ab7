using System.Collections.Generic;
using Foundation;
using Newtonsoft.Json.Linq;

namespace Pelvedor
{
	/// <summary>
	/// One photo of a feed (an Instagram medium): its pictures, caption, author and the counts of
	/// its likes and comments.
	/// </summary>
	[Preserve(AllMembers = true)]
	class FotoProduct : IPhoto
	{
		public string Id { get; set; }

		public string Caption { get; set; }

		public string ImageUrl { get; set; }

		public string ThumbUrl { get; set; }

		public string Link { get; set; }

		public string UserName { get; set; }

		public InstagramLikes Likes { get; set; }

		public InstagramComments Comments { get; set; }

		/// <summary>
		/// The like and comment counts of the photo, and liking it.
		/// </summary>
		public ILikeAndComment LikeAndComment {
			get { return new InstagramLikeAndComment(Likes ?? new InstagramLikes(), Comments ?? new InstagramComments(), Id); }
		}

		/// <summary>
		/// The photo of one medium of an answer's data; null for an entry that is no medium (a user).
		/// </summary>
		internal static FotoProduct FromJson(JObject medium)
		{
			if (medium == null || medium["images"] == null)
				return null;
			return new FotoProduct {
				Id = (string)medium["id"],
				Caption = (string)medium.SelectToken("caption.text"),
				ImageUrl = (string)medium.SelectToken("images.standard_resolution.url"),
				ThumbUrl = (string)medium.SelectToken("images.thumbnail.url"),
				Link = (string)medium["link"],
				UserName = (string)medium.SelectToken("user.username"),
				Likes = new InstagramLikes { count = (int?)medium.SelectToken("likes.count") ?? 0 },
				Comments = new InstagramComments { count = (int?)medium.SelectToken("comments.count") ?? 0 },
			};
		}
	}
}
