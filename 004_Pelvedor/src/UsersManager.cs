namespace Pelvedor
{
	/// <summary>
	/// The users of the running app: the one signed in through its log-in.
	/// </summary>
	internal class UsersManager : IUsersManager
	{
		public bool CanUserLogin()
		{
			return Services.ContextService.Context.GetCurrentUser()?.Token != null;
		}
	}
}
