namespace Pelvedor
{
	/// <summary>
	/// Receives a like or comment count; -1 when it could not be fetched.
	/// </summary>
	internal delegate void LikeCommentCountDelegate(int count);
}
