using System;
using System.Data;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using UIKit;
using Pelvedor.DataModel;
using Pelvedor.Services;

namespace Pelvedor
{
	/// <summary>
	/// The likes and comments of an application item kept by the backend: its Likes and Comments
	/// tables (rows with the item's ItemId). A signed-in user likes an item once.
	/// </summary>
	internal class PortalLikeAndComment : ILikeAndComment
	{
		internal const string LikesTable = "Likes";
		internal const string CommentsTable = "Comments";

		ApplicationItem item;
		int likes, comments;
		bool didLike, destroyed;

		public event EventHandler<bool> ItemLiked;

		Action<ILikeAndComment, int> likeCounterUpdated;
		bool counted;

		/// <summary>
		/// A listener added once the counts are fetched hears the known count at once (a like control
		/// listens after InitWithApplicationItem, which answers before it returns).
		/// </summary>
		public event Action<ILikeAndComment, int> LikeCounterUpdated
		{
			add
			{
				likeCounterUpdated += value;
				if (counted && value != null)
					value(this, likes);
			}
			remove { likeCounterUpdated -= value; }
		}

		public event Action<ILikeAndComment, int> CommentCounterUpdated;

		public void InitWithApplicationItem(ApplicationItem item, Action<object> onSuccess, Action<object> onFailure)
		{
			this.item = item;
			if (item == null || !Refresh())
			{
				onFailure(this);
				return;
			}
			onSuccess(this);
		}

		public void CommentCount(LikeCommentCountDelegate onResult)
		{
			onResult(comments);
		}

		public void LikeCount(LikeCommentCountDelegate onResult)
		{
			onResult(likes);
		}

		public void DoLike(UIViewController presentLoginParent, Action<object, bool> onResult)
		{
			Like(answer => onResult(answer, true), answer => onResult(answer, false), request => { });
		}

		public void Like(Action<object> onSuccess, Action<object> onFailure, Action<object> onRequest)
		{
			if (!CanLike)
			{
				onFailure(this);
				RaiseItemLiked(false);
				return;
			}
			var user = ApplicationUser.CurrentApplicationUser;
			var row = new DataTable(LikesTable);
			row.Columns.Add("Id", typeof(Guid));
			row.Columns.Add("ItemId", typeof(string));
			row.Columns.Add("UserId", typeof(string));
			// One row per user and item: a second like of the same user sets the same row.
			row.Rows.Add(LikeId(user.Identifier, item.Id), item.Id.ToString(), user.Identifier.ToString());
			var data = new DataSet("NewDataSet");
			data.Tables.Add(row);
			var request = LaunchHelper.PortalUrl + LikesTable;
			onRequest(request);
			try
			{
				var body = new StringWriter();
				data.WriteXml(body);
				using (var client = new WebClient())
				{
					client.Headers[HttpRequestHeader.ContentType] = "text/xml";
					client.UploadString(request, body.ToString());
				}
			}
			catch (WebException ex)
			{
				ex.Log();
				onFailure(ex);
				RaiseItemLiked(false);
				return;
			}
			Refresh();
			onSuccess(this);
			RaiseItemLiked(true);
		}

		public void Request(Action<object> onAllowed, Action<object> onCancel, Action done)
		{
			if (item != null && ApplicationUser.CurrentApplicationUser.IsLoggedIn)
				onAllowed(this);
			else
				onCancel(this);
			done();
		}

		public void PostedComment()
		{
			Refresh();
		}

		public void Destroy()
		{
			destroyed = true;
			ItemLiked = null;
			likeCounterUpdated = null;
			CommentCounterUpdated = null;
		}

		public bool DidLike
		{
			get { return didLike; }
		}

		public bool CanLike
		{
			get { return item != null && !destroyed && ApplicationUser.CurrentApplicationUser.IsLoggedIn; }
		}

		/// <summary>
		/// Fetches the item's likes and comments and reports their counts; false when the backend
		/// cannot be reached.
		/// </summary>
		bool Refresh()
		{
			var likeRows = Fetch(LikesTable);
			var commentRows = Fetch(CommentsTable);
			if (likeRows == null || commentRows == null)
				return false;
			likes = likeRows.Rows.Count;
			comments = commentRows.Rows.Count;
			var user = ApplicationUser.CurrentApplicationUser;
			didLike = user.IsLoggedIn && likeRows.Columns.Contains("UserId") && likeRows.Select("UserId = '" + user.Identifier + "'").Length > 0;
			counted = true;
			var likeHandler = likeCounterUpdated;
			if (likeHandler != null)
				likeHandler(this, likes);
			var commentHandler = CommentCounterUpdated;
			if (commentHandler != null)
				commentHandler(this, comments);
			return true;
		}

		/// <summary>
		/// The rows of the backend's table for the item; null when it cannot be reached.
		/// </summary>
		DataTable Fetch(string table)
		{
			var call = new ExternalWebCall(LaunchHelper.PortalUrl + table + "?ItemId=" + Uri.EscapeDataString(item.Id.ToString()), Pelvedor.Environment.DataProviderMethod.GET);
			var result = IoC.ServiceLocator.Get<IWebWorkerService>().Execute(call);
			if (result.Error != null || result.StatusCode != 200 || string.IsNullOrEmpty(result.Result))
				return null;
			var data = new DataSet();
			data.ReadXml(new StringReader(result.Result), XmlReadMode.ReadSchema);
			return data.Tables.Count > 0 ? data.Tables[0] : new DataTable(table);
		}

		void RaiseItemLiked(bool success)
		{
			var handler = ItemLiked;
			if (handler != null)
				handler(this, success);
		}

		static Guid LikeId(Guid user, Guid item)
		{
			using (var md5 = MD5.Create())
				return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(user + "|" + item)));
		}
	}
}
