namespace Pelvedor.Services.IOS
{
	/// <summary>
	/// The names that views of a widget layout and application items are found by. A layout view
	/// carries its name as id; an application item carries its tag in its custom property "Tag".
	/// </summary>
	internal static class TagList
	{
		internal const string Tag = "Tag";

		/// <summary>
		/// Pages found by their tag: the page to register a new account on, and the settings
		/// screens (every tag that starts with this one).
		/// </summary>
		internal const string RegisterPage = "RegisterPage";
		internal const string Settings = "Settings";

		/// <summary>
		/// Views of the login layout.
		/// </summary>
		internal const string UsernameLabel = "lblUsername";
		internal const string LoginDescription = "lblLoginDescription";
		internal const string LoginOrLabel = "lblLoginOr";
		internal const string LoginButtonView = "pnlLoginProviders";
		internal const string FaceBookLogin = "btnFacebookLogin";
		internal const string GooglePlusLogin = "btnGooglePlusLogin";
		internal const string MicrosoftLogin = "btnMicrosoftLogin";

		/// <summary>
		/// Views of the profile layouts, and the profile pages found by their tag.
		/// </summary>
		internal const string LabelFullName = "lblFullName";
		internal const string LabelEmail = "lblEmail";
		internal const string LabelPhone = "lblPhone";
		internal const string UpdateUserInformation = "btnUpdateUserProfile";
		internal const string ChangePassword = "btnChangePassword";
		internal const string EditUserProfile = "EditUserProfile";
		internal const string ChangeUserPassword = "ChangeUserPassword";
		internal const string ProfilePage = "ProfilePage";
	}
}
