/*
 * Answers like and comment requests for one Instagram object through the InstagramLikes and
 * InstagramComments passed in. Each count call fetches from the service again and hands back the
 * length of the returned array. DoLike sends the stored access token and object id, and Like
 * forwards its result to onSuccess. Setup and permission requests succeed at once.
 */
using System;
using UIKit;
using Foundation;

namespace Pelvedor
{
	internal class InstagramLikeAndComment:ILikeAndComment
	{
		private string object_id;
		private InstagramLikes likeInfo;
		private InstagramComments commentInfo;
		public	InstagramLikeAndComment(InstagramLikes likeInfo,InstagramComments commentInfo,
		                           string object_id)
		{
			this.likeInfo=likeInfo;
			this.commentInfo=commentInfo;
			this.object_id=object_id;
		}
		public void CommentCount(LikeCommentCountDelegate onResult)
		{
			var commentss=new CommentInstagramExtra(this.object_id);
			
			//ACTION!
			this.commentInfo.CurrentComments(commentss.Exec,new TryFetchCommentsResult((Caption[] result) => onResult(result.Length),
				                                                                           (ex) => onResult(-1))
			);
			
		}
		
		public void LikeCount(LikeCommentCountDelegate onResult)
		{
			var extraLikes=new InstagramLikeExtra(this.likeInfo.AccessToken,this.object_id);
					
			//ACTION!
			this.likeInfo.CurrentLikes(extraLikes.Exec,new TryFetchLikeResult((InstagramLikeData[] result ) => onResult(result.Length), 
				                   (ex) => onResult(-1)));
		}

		public bool CanLike 
		{
			get { return true; }
		}
		public bool DidLike 
		{
			get {
				return true;
			}
		}
		
		public void DoLike(UIKit.UIViewController presentLoginParent, Action<object,bool> onResult)
		{	
			//Mark
			var extra=new InstagramLikeExtra(this.likeInfo.AccessToken,this.object_id);
			//Action
			this.likeInfo.Like(extra, (result) =>  onResult(result,true) );
		}

		
		public void PostedComment()
		{
		}
		

		public void InitWithApplicationItem(ApplicationItem item, Action<object> onSuccess, Action<object> onFailure)
		{
			onSuccess(this);
		}

		public void Like(Action<object> onSuccess, Action<object> onFailure, Action<object> onRequest)
		{
			// No login parent is given, and the liked flag is dropped; only the result reaches
			// onSuccess.
			DoLike(null, (result, liked) => onSuccess(result));
		}

		/// <summary>
		/// Permission is granted at once: onAllowed runs first, then done.
		/// </summary>
		public void Request(Action<object> onAllowed, Action<object> onCancel, Action done)
		{
			onAllowed(this);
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
