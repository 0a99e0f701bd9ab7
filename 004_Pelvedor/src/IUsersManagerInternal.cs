using System;

namespace Pelvedor
{
	/// <summary>
	/// The runtime's own side of the users manager, kept in the service container.
	/// </summary>
	internal interface IUsersManagerInternal : IUsersManager
	{
	}
}
