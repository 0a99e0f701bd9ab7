namespace Pelvedor
{
	/// <summary>
	/// The item under a comments widget that says where its comments are kept (CMSRestUrl) and
	/// whether a user may delete one (CanDelete).
	/// </summary>
	internal class CommentProvider : ApplicationItem
	{
		internal const string WidgetName = "CommentProvider";
	}
}
