namespace Pelvedor
{
	/// <summary>
	/// The player (signed-in user) whose settings the app follows; null while no one is signed in.
	/// </summary>
	static class UserManager
	{
		internal static Player ActivePlayer { get; set; }
	}
}
