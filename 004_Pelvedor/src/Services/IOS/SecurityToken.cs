using Pelvedor.DataModel;

namespace Pelvedor.Services.iOS
{
	/// <summary>
	/// The token that secures a call for the signed-in user: the one the backend gave at log-in;
	/// empty for a guest.
	/// </summary>
	internal static class SecurityToken
	{
		internal static string Token
		{
			get { return ApplicationUser.CurrentApplicationUser.Token ?? string.Empty; }
		}
	}
}
