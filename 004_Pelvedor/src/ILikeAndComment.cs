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
	}
}
