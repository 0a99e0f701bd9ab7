using System;

namespace Pelvedor
{
	/// <summary>
	/// Manages the users of the running app, kept in the service container.
	/// </summary>
	internal interface IUsersManager
	{
	}
}
