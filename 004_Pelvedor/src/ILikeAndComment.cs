using System;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The like and comment counts of one object on a social network, and liking it.
	/// </summary>
	internal interface ILikeAndComment
	{
		void CommentCount(LikeCommentCountDelegate onResult);

		void LikeCount(LikeCommentCountDelegate onResult);

		/// <summary>
		/// Likes the object, logging in from presentLoginParent when needed; onResult gets the
		/// answer and whether it succeeded.
		/// </summary>
		void DoLike(UIViewController presentLoginParent, Action<object, bool> onResult);

		/// <summary>
		/// Tells the object that a comment was posted on it.
		/// </summary>
		void PostedComment();

		bool DidLike { get; }

		bool CanLike { get; }

		/// <summary>
		/// Takes the item to like and comment on and fetches its counts; onSuccess or onFailure
		/// gets the answer.
		/// </summary>
		void InitWithApplicationItem(ApplicationItem item, Action<object> onSuccess, Action<object> onFailure);

		/// <summary>
		/// Likes the item; onRequest gets the request sent.
		/// </summary>
		void Like(Action<object> onSuccess, Action<object> onFailure, Action<object> onRequest);

		/// <summary>
		/// Asks to comment on the item: onAllowed when the user may comment, else onCancel; then
		/// done.
		/// </summary>
		void Request(Action<object> onAllowed, Action<object> onCancel, Action done);

		/// <summary>
		/// Stops reporting counts.
		/// </summary>
		void Destroy();

		event EventHandler<bool> ItemLiked;

		event Action<ILikeAndComment, int> LikeCounterUpdated;

		event Action<ILikeAndComment, int> CommentCounterUpdated;
	}
}
