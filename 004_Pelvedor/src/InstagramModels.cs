/*
 * Data-contract classes mirror the JSON of Instagram API answers: profile, counts, pagination,
 * comments, likes, image sizes, captions and users. Preserve keeps every member through linking so
 * the serializers can reach them. InstagramUserSelfRootObject.FromJson reads meta and then treats
 * data as either one user or a list of media passed to FotoProduct.FromJson. The comments and
 * likes classes run a caller-given fetch on a thread-pool task, store what it returns, then report
 * to the callback. Like posts to a URL the same way and sets user_likes on success, so every
 * callback here runs on a background thread.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Foundation;

namespace Pelvedor {
	/// <summary>
	/// Totals for one user: posted media, followers and accounts followed.
	/// </summary>
	[DataContract (Name = "Counts")]
	[Preserve (AllMembers = true)]
	[Serializable]
	class InstagramUserSelfCounts {
		[DataMember]
		public int media { get; set; }

		[DataMember]
		public int followed_by { get; set; }

		[DataMember]
		public int follows { get; set; }
	}

	[DataContract (Name = "data")]
	[Preserve (AllMembers = true)]
	[Serializable]
	class InstagramUserSelfData {
		public InstagramUserSelfData () {
		}

		[DataMember]
		public string username { get; set; }

		[DataMember]
		public string bio { get; set; }

		[DataMember]
		public string website { get; set; }

		[DataMember]
		public string profile_picture { get; set; }

		[DataMember]
		public string full_name { get; set; }

		/// <summary>
		/// Nested object; null when the answer has no counts.
		/// </summary>
		[DataMember]
		public InstagramUserSelfCounts counts { get; set; }

		[DataMember]
		public string id { get; set; }
	}

	[DataContract (Name = "RootObject")]
	[Preserve (AllMembers = true)]
	[Serializable]
	class InstagramUserSelfRootObject {
		[DataMember]
		public InstagramMetaData meta { get; set; }

		[DataMember]
		public InstagramUserSelfData data { get; set; }

		/// <summary>
		/// The photos of a media answer, whose data is a list of media.
		/// </summary>
		public List<FotoProduct> Fotos { get; set; } = new List<FotoProduct> ();

		/// <summary>
		/// Reads a profile answer (data is one user) or a media answer (data is a list of media,
		/// kept as Fotos).
		/// </summary>
		public static InstagramUserSelfRootObject FromJson (Newtonsoft.Json.Linq.JObject json) {
			// Properties are set only for the shapes present: meta stays null unless it is an
			// object, and data or Fotos is filled depending on the shape of data.
			var root = new InstagramUserSelfRootObject ();
			if (json ["meta"] is Newtonsoft.Json.Linq.JObject)
				root.meta = json ["meta"].ToObject<InstagramMetaData> ();
			var data = json ["data"];
			// Example: {"data":[a,b]} where b converts to null leaves Fotos with one entry and
			// data null.
			if (data is Newtonsoft.Json.Linq.JArray) {
				foreach (var item in data) {
					// A non-object item becomes null through the as cast before it reaches
					// FromJson, and any null result is dropped by the check below.
					var foto = FotoProduct.FromJson (item as Newtonsoft.Json.Linq.JObject);
					if (foto != null)
						root.Fotos.Add (foto);
				}
			} else if (data is Newtonsoft.Json.Linq.JObject) {
				// Here Fotos stays the empty list it was created with, so callers can iterate it
				// without a null check.
				root.data = data.ToObject<InstagramUserSelfData> ();
			}
			return root;
		}
	}

	/// <summary>
	/// Cursor strings for the next or previous page, kept exactly as the JSON gives them.
	/// </summary>
	[DataContract (Name = "Pagination")]
	[Preserve (AllMembers = true)]
	[Serializable]
	class InstagramPagination {
		[DataMember]
		public string next_url { get; set; }

		[DataMember]
		public string next_max_id { get; set; }

		[DataMember]
		public string next_max_tag_id { get; set; }

		[DataMember]
		public string deprecation_warning { get; set; }

		[DataMember]
		public string next_min_id { get; set; }

		[DataMember]
		public string min_tag_id { get; set; }
	}

	[DataContract (Name = "Comments")]
	[Preserve (AllMembers = true)]
	[Serializable]
	class InstagramComments {
		[DataMember (Name = "count")]
		public int count { get; set; }

		[DataMember (Name = "data")]
		public List<Caption> data { get; set; }

		/// <summary>
		/// It has no DataMember, so contract-based serializers neither read nor write it.
		/// </summary>
		public bool can_comment { get; set; }

		/// <summary>
		/// Runs the fetch off the main thread and gives its comments (kept as data, with their
		/// count) or its error to result.
		/// </summary>
		public void CurrentComments (Func<Caption[]> fetch, TryFetchCommentsResult result) {
			// The fetch and both callbacks run on a pool thread, so code that touches the UI must
			// hop back to the main thread itself.
			System.Threading.Tasks.Task.Run (() => {
				Caption[] comments;
				try {
					comments = fetch ();
				} catch (Exception ex) {
					// On failure data and count keep their earlier values, and only OnError is
					// called.
					result.OnError (ex);
					return;
				}
				// Both fields are updated before OnResult, so the callback already sees the new
				// state; three comments give count 3.
				data = new List<Caption> (comments);
				count = comments.Length;
				result.OnResult (comments);
			});
		}
	}

	[DataContract (Name = "Location")]
	[Preserve (AllMembers = true)]
	class InstagramLocation {
		[DataMember]
		public double latitude { get; set; }

		[DataMember]
		public double longitude { get; set; }

		[DataMember]
		public string name { get; set; }

		/// <summary>
		/// Nullable, so a missing id stays null rather than reading as 0.
		/// </summary>
		[DataMember]
		public int? id { get; set; }
	}

	[DataContract]
	[Preserve (AllMembers = true)]
	[Serializable]
	class InstagramLikeData {
		[DataMember (Name = "username")]
		public string username { get; set; }

		[DataMember (Name = "profile_picture")]
		public string profile_picture { get; set; }

		[DataMember (Name = "id")]
		public string id { get; set; }

		[DataMember (Name = "full_name")]
		public string full_name { get; set; }
	}

	[DataContract (Name = "Likes")]
	[Preserve (AllMembers = true)]
	[Serializable]
	class InstagramLikes {
		[DataMember (Name = "count")]
		public int count { get; set; }

		[DataMember (Name = "data")]
		public List<InstagramLikeData> data { get; set; }

		/// <summary>
		/// Neither can_like nor user_likes is a DataMember, so both live only in memory.
		/// </summary>
		public bool can_like { get; set; }

		public bool user_likes { get; set; }

		/// <summary>
		/// The token the likes are read and given with; the kept one when not set.
		/// </summary>
		public string AccessToken { get; set; }

		/// <summary>
		/// Runs the fetch off the main thread and gives its likes (kept as data, with their count)
		/// or its error to result.
		/// </summary>
		public void CurrentLikes (Func<InstagramLikeData[]> fetch, TryFetchLikeResult result) {
			System.Threading.Tasks.Task.Run (() => {
				InstagramLikeData[] likes;
				try {
					// As with comments, an exception skips the update and goes only to OnError.
					likes = fetch ();
				} catch (Exception ex) {
					result.OnError (ex);
					return;
				}
				// A copy of the array is stored and count is set from its length, both before
				// OnResult runs.
				data = new List<InstagramLikeData> (likes);
				count = likes.Length;
				result.OnResult (likes);
			});
		}

		/// <summary>
		/// Posts a like of the photo off the main thread; onResult gets the answer, or the error.
		/// </summary>
		public void Like (InstagramLikeExtra extra, Action<object> onResult) {
			System.Threading.Tasks.Task.Run (() => {
				object answer;
				try {
					using (var client = new System.Net.WebClient ()) {
						// Posts an empty body to extra.Url; the answer is the response text.
						answer = client.UploadString (extra.Url, "POST", "");
					}
					// Reached only when the post did not throw, so user_likes turns true only
					// after a successful request.
					user_likes = true;
				} catch (Exception ex) {
					// The exception itself is passed on, so onResult must check whether it
					// received a string or an Exception.
					answer = ex;
				}
				onResult (answer);
			});
		}
	}

	[DataContract (Name = "LowResolution")]
	[Preserve (AllMembers = true)]
	[Serializable]
	class ImagesRes {
		[DataMember]
		public string url { get; set; }

		[DataMember]
		public int width { get; set; }

		[DataMember]
		public int height { get; set; }
	}

	[DataContract (Name = "Thumbnail")]
	[Preserve (AllMembers = true)]
	[Serializable]
	class Thumbnail {
		[DataMember]
		public string url { get; set; }

		[DataMember]
		public int width { get; set; }

		[DataMember]
		public int height { get; set; }
	}

	[DataContract (Name = "StandardResolution")]
	[Preserve (AllMembers = true)]
	[Serializable]
	class StandardResolution {
		[DataMember]
		public string url { get; set; }

		[DataMember]
		public int width { get; set; }

		[DataMember]
		public int height { get; set; }
	}

	[DataContract (Name = "Images")]
	[Preserve (AllMembers = true)]
	[Serializable]
	class Images {
		/// <summary>
		/// All three sizes share the url, width and height shape of ImagesRes.
		/// </summary>
		[DataMember (Name = "low_resolution")]
		public ImagesRes low_resolution { get; set; }

		[DataMember (Name = "thumbnail")]
		public ImagesRes thumbnail { get; set; }

		[DataMember (Name = "standard_resolution")]
		public ImagesRes standard_resolution { get; set; }
	}

	[DataContract (Name = "From")]
	[Preserve (AllMembers = true)]
	[Serializable]
	class From {
		[DataMember]
		public string username { get; set; }

		[DataMember]
		public string profile_picture { get; set; }

		[DataMember]
		public string id { get; set; }

		[DataMember]
		public string full_name { get; set; }
	}

	[DataContract (Name = "Caption")]
	[Preserve (AllMembers = true)]
	[Serializable]
	class Caption {
		/// <summary>
		/// Kept as the raw string from the JSON; nothing here parses it into a time.
		/// </summary>
		[DataMember]
		public string created_time {get; set;}

		[DataMember]
		public string text { get; set; }

		/// <summary>
		/// The author of the caption or comment.
		/// </summary>
		[DataMember]
		public From from { get; set; }

		[DataMember]
		public string id { get; set; }
	}

	[DataContract (Name = "User")]
	[Preserve (AllMembers = true)]
	[Serializable]
	class InstagramUser {
		[DataMember]
		public string username { get; set; }

		[DataMember]
		public string website { get; set; }

		[DataMember]
		public string bio { get; set; }

		[DataMember]
		public string profile_picture { get; set; }

		[DataMember]
		public string full_name { get; set; }

		[DataMember]
		public string id { get; set; }
	}
}
