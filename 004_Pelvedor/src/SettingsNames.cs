namespace Pelvedor
{
	/// <summary>
	/// The names of the settings the widgets read (EnvironmentController.GetSetting): the signed-in
	/// user's, saved at log-in, and the application definition's.
	/// </summary>
	internal static class SettingsNames
	{
		internal const string UserPersonId = "UserPersonId";
		internal const string UserPasskey = "UserPasskey";
		/// <summary>
		/// The web service (a data source's name) that lists an item's comments.
		/// </summary>
		internal const string GetCommentsInputSet = "GetCommentsInputSet";
		/// <summary>
		/// The web service (a data source's name) that posts a comment.
		/// </summary>
		internal const string SetCommentInputSet = "SetCommentInputSet";
	}
}
