namespace Pelvedor
{
	/// <summary>
	/// The player (signed-in user) whose settings the app follows; null while no one is signed in.
	/// </summary>
	static class UserManager
	{
		internal static Player ActivePlayer { get; set; }

		/// <summary>
		/// The users of the running app, as the service container holds them.
		/// </summary>
		internal static IUsersManager Current
		{
			get { return IoC.ServiceLocator.Get<IUsersManager>() ?? new UsersManager(); }
		}
	}
}
