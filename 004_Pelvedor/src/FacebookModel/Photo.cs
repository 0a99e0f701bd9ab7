/*
 * Receives a photo's id, name, image versions and like and comment summaries through write-only
 * setters. LikeCount and CommentCount read the totals out of those summaries and fall back to
 * zero.
 */
using System.Collections.Generic;

using Foundation;
using UIKit;

namespace FacebookModel
{
	[Preserve (AllMembers=true), System.Reflection.Obfuscation (Exclude = true)]
	internal class Photo
	{
		string _id;
		string _name;
		List<Image> _images;
		SummaryObj _likes;
		SummaryObj _comments;

		public string id {
			set {
				_id = value;
			}
		}
		public string name {
			set {
				_name = value;
			}
		}
		public List<Image> images
		{
			set {
				_images = value;
			}
		}
		public SummaryObj likes {
			set {
				_likes = value;
			}
		}

		public SummaryObj comments {
			set {
				_comments = value;
			}
		}
		/// <summary>
		/// Zero when no likes object was set. A likes object whose summary is null also
		/// gives zero.
		/// </summary>
		public int LikeCount {
			get {
				if (_likes == null || _likes.summary == null) {
					return 0;
				}
				return _likes.summary.total_count;
			}
		}

		/// <summary>
		/// Follows LikeCount's rule: zero when no comments object was set or its summary is null,
		/// else that summary's total_count.
		/// </summary>
		public int CommentCount {
			get {
				if (_comments == null || _comments.summary == null) {
					return 0;
				}
				return _comments.summary.total_count;
			}
		}
	}
}
