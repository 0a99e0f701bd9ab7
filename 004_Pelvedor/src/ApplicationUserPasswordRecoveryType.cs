namespace Pelvedor
{
	/// <summary>
	/// How a user who forgot the password gets back in: by an email that holds the latest
	/// password, or by an email with a link to change it.
	/// </summary>
	internal enum ApplicationUserPasswordRecoveryType
	{
		EmailContainingLatestPassword,
		ChangePasswordViaEmail
	}
}
