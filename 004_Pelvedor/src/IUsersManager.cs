using System;

namespace Pelvedor
{
	/// <summary>
	/// Manages the users of the running app, kept in the service container.
	/// </summary>
	internal interface IUsersManager
	{
		/// <summary>
		/// Whether a user is signed in to the app, so a lock can be tried with that user.
		/// </summary>
		bool CanUserLogin();
	}
}
