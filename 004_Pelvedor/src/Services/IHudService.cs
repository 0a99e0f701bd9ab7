using System;

namespace Pelvedor.Services
{
	/// <summary>
	/// Shows the progress overlay (hud) of the running app, kept in the service container.
	/// </summary>
	internal interface IHudService
	{
	}
}
