namespace Pelvedor
{
	/// <summary>
	/// Makes the liker of the app's items: the likes and comments kept by the backend.
	/// </summary>
	internal static class LikeAndCommentFactory
	{
		internal static ILikeAndComment CreateLikeAndComment()
		{
			return new PortalLikeAndComment();
		}
	}
}
