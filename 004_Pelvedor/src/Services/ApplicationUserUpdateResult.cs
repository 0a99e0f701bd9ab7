namespace Pelvedor.Services
{
	/// <summary>
	/// The outcome of saving the user's account details.
	/// </summary>
	internal class ApplicationUserUpdateResult
	{
		internal Environment.LoginResult Status { get; set; }
	}
}
