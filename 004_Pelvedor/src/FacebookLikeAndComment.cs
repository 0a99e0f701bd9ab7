/*
 * Answers like and comment requests from counts fixed at construction. The count methods call back
 * at once with the stored numbers, and CanLike and DidLike are both false. Setup reports success,
 * a like attempt reports failure, and a permission request reports cancel and then done.
 * Subscribing to the events has no effect, because their accessors keep no handler.
 */
using System;
using UIKit;
using Foundation;

namespace Pelvedor
{
	internal class FacebookLikeAndComment:ILikeAndComment
	{
		private string object_id;
		private int likes,comments;
		public	FacebookLikeAndComment(int likes, int comments, string object_id)
		{
			this.likes=likes;
			this.comments=comments;
			this.object_id=object_id;
		}
		public void CommentCount(LikeCommentCountDelegate onResult)
		{
			onResult(comments);
		}
		
		public void LikeCount(LikeCommentCountDelegate onResult)
		{
			onResult(likes);
		}
		
		public void DoLike(UIKit.UIViewController presentLoginParent, Action<object,bool> onResult)
		{
			return;
		}
		
		public void PostedComment()
		{
		}
		public bool DidLike 
		{
			get
			{
				return false;
			}
		}
		
		public bool CanLike 
		{
			get { return false; }
		}

		public void InitWithApplicationItem(ApplicationItem item, Action<object> onSuccess, Action<object> onFailure)
		{
			onSuccess(this);
		}

		public void Like(Action<object> onSuccess, Action<object> onFailure, Action<object> onRequest)
		{
			onFailure(this);
		}

		/// <summary>
		/// onCancel runs before done, so the caller sees the refusal before the request ends.
		/// </summary>
		public void Request(Action<object> onAllowed, Action<object> onCancel, Action done)
		{
			onCancel(this);
			done();
		}

		public void Destroy()
		{
		}

		public event EventHandler<bool> ItemLiked { add { } remove { } }

		public event Action<ILikeAndComment, int> LikeCounterUpdated { add { } remove { } }

		public event Action<ILikeAndComment, int> CommentCounterUpdated { add { } remove { } }
	}
}
