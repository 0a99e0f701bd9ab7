using System;

namespace Pelvedor.Services
{
	/// <summary>
	/// Tells the screens about the app user's sign-in: before a soft log-in and after a log-out.
	/// </summary>
	internal static class ApplicationUserService
	{
		internal static event EventHandler BeforeSoftLogin;
		internal static event EventHandler AfterLogout;
	}
}
